// The host's part, which the Unity player does for the real game: builds the levels of
// ../shared/scenes.md in code, registers them, loads one and plays commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Main(string[] args)
    {
        // Registering comes first, because LoadScene prints an error and builds nothing for a name
        // that is not yet registered. Without an argument, the menu level loads.
        Register();
        SceneManager.LoadScene(args.Length > 0 ? args[0] : "menu");
        string line;
        // Reads until the end of input; each command's status line is printed after any messages
        // the command printed itself.
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line));
        }
    }

    /// <summary>
    /// Each name maps to a builder that runs only when that level loads, after the object list has
    /// been cleared. Registering a name again replaces its builder, so repeated calls are harmless.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("menu", () =>
        {
            var cam1 = Make("Main Camera");
            var cam2 = Make("Creditos");
            var menu = Make("Menu").AddComponent<Menu>();
            menu.cam1 = cam1;
            menu.cam2 = cam2;
        });
        SceneManager.Register("menu2", () => Make("mENU2").AddComponent<mENU2>());
        SceneManager.Register("gameplay", Gameplay);
    }

    static void Gameplay()
    {
        var camera = Make("Main Camera", V(0, 10, -20));
        var manager = Make("GameManager", tag: "manager").AddComponent<GlobalManager>();
        manager.text_tempo = Make("Time").AddComponent<Text>();
        manager.text_score = Make("Score").AddComponent<Text>();
        manager.imagemBatida = Make("Batida").AddComponent<Canvas>();
        manager.gameOverCanvas = Make("GameOver").AddComponent<Canvas>();

        // The goat's radius-0.5 collider makes trigger calls for any other collider whose centre
        // comes closer than 0.5 plus that collider's radius.
        var goat = Make("Player", tag: "Player", radius: 0.5f);
        var player = goat.AddComponent<Player>();
        goat.AddComponent<Rigidbody>();
        player.anima = goat.AddComponent<Animator>();
        player.som = goat.AddComponent<AudioSource>();
        // Gives clips cabra0, cabra1 and cabra2, each 1 s long.
        player.cabraSongs = Clips("cabra", 3, 1);
        // Children sit at local positions, so they move and turn with the goat; Boca is 1 unit
        // ahead of it.
        player.boca = Make("Boca", V(0, 0, 1), radius: 0.5f, parent: goat);
        player.bode = Make("bode", tag: "bode", parent: goat);
        player.bode.AddComponent<Animator>();
        player.bodeinvisivel = Make("bodeinvisivel", tag: "bode", parent: goat);
        player.bodeinvisivel.AddComponent<Animator>();
        Make("spot", V(0, 1, 1), "spot", parent: goat);

        // Twenty-five targets lie on a circle of radius 60, 2π/25 rad apart. The one for i = 0 is
        // at (60, 0, 0), where the first enemy below starts; no target lies at (-60, 0, 0),
        // because 25 is odd.
        for (int i = 0; i < 25; i++)
        {
            double angle = i * 2 * Math.PI / 25;
            Make("target", V(60 * (float)Math.Cos(angle), 0, 60 * (float)Math.Sin(angle)), "target");
        }

        // The prefab: a template that only Instantiate brings into play.
        var prefab = Make("Arremesso", radius: 0.5f);
        var arremesso = prefab.AddComponent<Arremesso>();
        arremesso.forcaX = 300;
        arremesso.forcaY = 300;
        prefab.AddComponent<Rigidbody>();
        arremesso.anim = prefab.AddComponent<Animator>();
        arremesso.sons = prefab.AddComponent<AudioSource>();
        arremesso.enemySongs = Clips("grito", 2, 1);
        // Being inactive keeps the template out of Start, Update, physics and trigger checks,
        // which look only at active objects; its copies start active.
        prefab.SetActive(false);

        foreach (float x in new[] { 60f, -60f })
        {
            // The enemy at x = 60 is made first and the one at x = -60 second; each gets a
            // collider of radius 1.
            var body = Make("Enemy", V(x, 0, 0), "Enemy", 1);
            var enemy = body.AddComponent<Enemy>();
            enemy.velocidadeNormal = 3;
            enemy.velocidadeAssustado = 6;
            enemy.player = goat;
            enemy.iniremesso = prefab;
            enemy.sons = body.AddComponent<AudioSource>();
            enemy.enemySongs = Clips("enemy", 4, 1);
            body.AddComponent<NavMeshAgent>();
            body.AddComponent<Animator>();
        }

        Make("cabragrama", V(0, 0, -10), "cabragrama", 3);
        Make("death", V(40, 0, -40), "death", 4);

        var car = Make("Carro", V(20, 0, 0), radius: 1.5f);
        var carro = car.AddComponent<Carro>();
        carro.velocidade = 6;
        carro.player = goat;
        car.AddComponent<NavMeshAgent>();
        // Ten destinations lie on the line x = 20, from z = -45 (i = 0) to z = 45 (i = 9), 10
        // units apart.
        for (int i = 0; i < 10; i++)
        {
            carro.destino[i] = Make("CarroDestino", V(20, 0, -45 + 10 * i));
        }

        Make("Arvore", V(5, 0, 5)).AddComponent<Arvore>().cam = camera.transform;

        var fire = Make("Fogo", V(0, 0, 60), radius: 5);
        var fogo = fire.AddComponent<Fogo>();
        fogo.audios = fire.AddComponent<AudioSource>();
        // Two clips, fogo0 and fogo1, 5 s each; fogo0 starts playing as the level loads, before
        // any frame has run.
        fogo.sons = Clips("fogo", 2, 5);
        fogo.audios.clip = fogo.sons[0];
        fogo.audios.Play();
    }

    /// <summary>
    /// Builds an object in the level in play. When a parent is given, the position is local to it,
    /// and a positive radius adds a sphere Collider.
    /// </summary>
    static GameObject Make(string name, Vector3 position = default, string tag = "Untagged", float radius = 0, GameObject parent = null)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.parent = parent?.transform;
        o.transform.localPosition = position;
        if (radius > 0)
        {
            o.AddComponent<Collider>().radius = radius;
        }
        return o;
    }

    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

    /// <summary>
    /// Uses the invariant culture, so "0.5" parses the same under any locale.
    /// </summary>
    static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    static AudioClip[] Clips(string name, int count, float length) =>
        Enumerable.Range(0, count).Select(i => new AudioClip(name + i, length)).ToArray();

    public static IEnumerable<GameObject> Objects(string name) => SceneManager.objects.Where(o => o.name == name);

    // Plays one command and gives the line that follows it: the level, then its active Texts.
    public static string Run(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string command = words.FirstOrDefault();
        string name = string.Join(" ", words.Skip(1));
        // The frame count is seconds / 0.02, rounded: "wait 0.5" runs 25 frames, and a wait under
        // 0.01 s runs none.
        if (command == "wait" && words.Length == 2 && Number(words[1], out float seconds))
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--)
            {
                SceneManager.Frame();
            }
        }
        else if (command == "press" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key))
        {
            // The key is held for exactly one frame, so GetKeyDown sees it in that frame; then it
            // is released.
            Input.held.Add(key);
            SceneManager.Frame();
            Input.held.Remove(key);
        }
        else if (command == "walk" && words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float z))
        {
            // Both words parse as numbers, giving a fixed ground point (x, 0, z). Otherwise the
            // next branch treats every word after walk as an object name.
            Walk(goat => V(x, 0, z));
        }
        else if (command == "walk" && words.Length > 1)
        {
            // Re-evaluated every frame: the active object of that name nearest the goat's current
            // position, so the target may switch as objects move or appear. It is null once none
            // is active, which ends the walk.
            Walk(goat => Objects(name).Where(o => o.activeSelf).Select(o => (Vector3?)o.transform.position)
                .OrderBy(p => Vector3.Distance(p.Value, goat.position)).FirstOrDefault());
        }
        else if (command == "click" && words.Length == 2)
        {
            Click(name);
        }
        else if (command == "show" && words.Length > 1)
        {
            Show(name);
        }
        else
        {
            Console.WriteLine("Unknown command: " + line);
        }
        // Lists active Texts in creation order after the level name, joined by " | "; an empty
        // text still leaves its field.
        var texts = SceneManager.objects.Where(o => o.activeSelf).Select(o => o.GetComponent<Text>()).Where(t => t != null);
        return string.Join(" | ", texts.Select(t => t.text).Prepend(Application.loadedLevelName));
    }

    // The player's hands and the engine's part: Vertical held, the goat turned and pushed at 8 units/s
    // toward the target until within 1 unit or 30 s have passed.
    static void Walk(Func<Transform, Vector3?> target)
    {
        var goat = Objects("Player").FirstOrDefault();
        if (goat == null)
        {
            Console.WriteLine("No goat in this level");
            return;
        }
        var body = goat.GetComponent<Rigidbody>();
        // The axis stays at 1 for scripts that read it during the walk and is reset afterwards.
        Input.axes["Vertical"] = 1;
        // Runs at most 30 / 0.02 = 1500 frames; the loop also ends if the goat is destroyed and so
        // leaves the object list.
        for (int frame = 0; frame < 30 / Time.deltaTime && SceneManager.objects.Contains(goat); frame++)
        {
            var point = target(goat.transform);
            if (point == null)
            {
                Console.WriteLine("Nothing of that name in play");
                break;
            }
            var way = point.Value - goat.transform.position;
            way.y = 0;
            if (way.magnitude < 1)
            {
                break;
            }
            goat.transform.rotation = Quaternion.LookRotation(way);
            // The velocity is set before every frame. The push alone covers 0.16 units per frame,
            // so walking 5 units stops after about 25 frames, once within 1 unit.
            body.velocity = way.normalized * 8;
            SceneManager.Frame();
        }
        Input.axes["Vertical"] = 0;
        // Zeroed so the goat does not coast in later frames.
        body.velocity = new Vector3();
    }

    // A UI button: the public method of that name on each active behaviour, called in the next frame.
    static void Click(string method)
    {
        // Only public parameterless methods match. The list is taken before the frame, so objects
        // activated during it are not clicked.
        var buttons = SceneManager.objects.Where(o => o.activeSelf).SelectMany(o => o.GetComponents<MonoBehaviour>())
            .Select(b => (b, m: b.GetType().GetMethod(method, Type.EmptyTypes))).Where(p => p.m != null).ToList();
        if (buttons.Count == 0)
        {
            Console.WriteLine("No button calls " + method);
            return;
        }
        // Every match is called in turn, inside the frame after Start and before Update.
        SceneManager.Frame(() => buttons.ForEach(p => p.m.Invoke(p.b, null)));
    }

    static void Show(string name)
    {
        foreach (var o in Objects(name))
        {
            var animator = o.GetComponent<Animator>();
            var audio = o.GetComponent<AudioSource>();
            // Prints one line per object of that name, active or not: the position to one decimal,
            // then animator values and clip state when present.
            Console.WriteLine(name + (o.activeSelf ? " active " : " inactive ") + o.transform.position
                + (animator == null ? "" : " " + string.Join(" ", animator.values.Select(p => p.Key + "=" + p.Value)))
                + (audio == null ? "" : " clip " + audio.clip?.name + (audio.isPlaying ? " playing" : " stopped")));
        }
    }
}
