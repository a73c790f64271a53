/*
 * Drives the example's levels through Host.Run with the same text commands read from standard
 * input, then checks objects, animator values, sounds and the returned status lines. Load resets
 * what outlives a level, namely GlobalManager's static fields and the random seed, before
 * registering and loading. Tests run one at a time because the object list, input state and those
 * statics are shared. One picks an object by name, skipping the inactive Arremesso template, and
 * every timing follows from the fixed 0.02 s frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's levels through the stand-in's frame loop, with the example's commands.
public class GameTests
{
    /// <summary>
    /// Walks to (-30, 0, 0), then toward the nearest active Enemy, then holds Space for one frame.
    /// </summary>
    static readonly string[] Bite = { "walk -30 0", "walk Enemy", "press Space" };

    static void Load(string level)
    {
        // A fixed seed, so Random.Range gives the same values in every run.
        UnityEngine.Random.InitState(1);
        GlobalManager.gameOver = GlobalManager.contar = false;
        GlobalManager.pontos = 0;
        Host.Register();
        SceneManager.LoadScene(level);
    }

    /// <summary>
    /// Every command runs in order; only the last status line is returned.
    /// </summary>
    static string Run(params string[] commands) => commands.Select(Host.Run).ToList().Last();

    /// <summary>
    /// Throws when nothing matches; for names other than Arremesso, the first in creation order is
    /// taken, active or not.
    /// </summary>
    static GameObject One(string name) => Host.Objects(name).First(o => o.activeSelf || name != "Arremesso");

    static bool Bool(string name, string parameter) => One(name).GetComponent<Animator>().GetBool(parameter);

    [Fact]
    public void MenuSwitchesCamerasAndStarts()
    {
        Load("menu");
        (bool, bool) Cameras() => (One("Main Camera").activeSelf, One("Creditos").activeSelf);
        // One frame, in which every Start runs.
        Run("wait 0.02");
        Assert.Equal((true, false), Cameras());
        Run("click Creditos");
        Assert.Equal((false, true), Cameras());
        Run("click Voltar");
        Assert.Equal((true, false), Cameras());
        Assert.StartsWith("gameplay", Run("click Iniciar"));
    }

    [Fact]
    public void AnyKeyStartsGameplay()
    {
        Load("menu2");
        Assert.Equal("menu2", Run("wait 1"));
        Assert.StartsWith("gameplay", Run("press Return"));
    }

    [Fact]
    public void GoatBitesAndRuns()
    {
        Load("gameplay");
        Run("press Space");
        Assert.True(One("Boca").activeSelf && Bool("Player", "ataque"));
        // 0.6 s is 30 frames.
        Run("wait 0.6");
        Assert.False(One("Boca").activeSelf || Bool("Player", "ataque"));
        Run("walk 0 5");
        var som = One("Player").GetComponent<AudioSource>();
        Assert.True(Bool("Player", "correndo") && som.isPlaying && som.clip.name == "cabra0");
    }

    [Fact]
    public void EnemyFleesAndIsBitten()
    {
        Load("gameplay");
        Run("wait 0.1");
        Assert.Equal(3, One("Enemy").GetComponent<NavMeshAgent>().speed);
        Assert.False(Bool("Enemy", "corre"));
        Run("walk -30 0", "walk Enemy");
        // The last in creation order is the enemy made at x = -60.
        var bitten = Host.Objects("Enemy").Last();
        Assert.Equal(6, bitten.GetComponent<NavMeshAgent>().speed);
        Assert.True(bitten.GetComponent<Animator>().GetBool("corre") && bitten.GetComponent<AudioSource>().isPlaying);
        Run("press Space");
        Assert.DoesNotContain(bitten, SceneManager.objects);
        Assert.Equal(2, Host.Objects("Enemy").Count());
        // New objects join the end of the object list, so Last is the one just made.
        var again = Host.Objects("Enemy").Last().transform.position;
        Assert.Contains(Host.Objects("target"), t => Vector3.Distance(t.transform.position, again) < 0.01f);
        Assert.True(Vector3.Distance(One("Arremesso").transform.position, One("Boca").transform.position) < 0.01f);
        Run("wait 0.02");
        Assert.True(One("Batida").activeSelf);
        Run("wait 0.3");
        Assert.False(One("Batida").activeSelf);
    }

    [Fact]
    public void ThrownCharacterIsCarriedToThePen()
    {
        Load("gameplay");
        Run(Bite);
        var thrown = One("Arremesso").transform;
        var mouth = thrown.position;
        var ahead = One("Player").transform.forward;
        Run("wait 0.5");
        Assert.True(thrown.position.y > 1);
        Run("wait 1.5");
        var landed = thrown.position - mouth;
        // The dot product with the goat's forward direction: the landing point is more than 5
        // units ahead of where it left the mouth.
        Assert.True(thrown.position.y == 0 && landed.x * ahead.x + landed.z * ahead.z > 5);
        Assert.Contains("Time: 14", Run("walk Arremesso", "wait 0.1"));
        Assert.True(One("bodeinvisivel").activeSelf && !One("bode").activeSelf && Bool("bode", "arrasta"));
        Run("walk -10 -10");
        var spot = One("spot").transform.position - thrown.position;
        Assert.True(new Vector3(spot.x, 0, spot.z).magnitude < 0.5f);
        Assert.Contains("Score: 1", Run("walk cabragrama"));
        Assert.DoesNotContain(thrown.gameObject, SceneManager.objects);
        // Time's text is a single space at this point, between the level name and Score.
        Assert.Equal("gameplay |   | Score: 1", Run("wait 1"));
    }

    [Fact]
    public void RoundEndsAndRestarts()
    {
        Load("gameplay");
        Run(Bite);
        Run("wait 3", "walk Arremesso");
        Assert.Contains("Game Over", Run("wait 16"));
        Assert.True(One("GameOver").activeSelf && Bool("Player", "gameover"));
        Assert.Equal(RigidbodyConstraints.FreezeAll, One("Player").GetComponent<Rigidbody>().constraints);
        Assert.Equal("gameplay |   | Score: 0", Run("click Restart", "wait 0.1"));
        Assert.False(One("GameOver").activeSelf || One("Batida").activeSelf);
        Assert.Contains("Game Over", Run("walk death"));
    }

    [Fact]
    public void CarDrivesBetweenItsDestinationsAndHitsTheGoat()
    {
        Load("gameplay");
        // Console output is captured only around the walk, so the message printed during it can be
        // searched.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Run("walk Carro");
        Console.SetOut(console);
        Assert.Contains("Atropelou", output.ToString());
        var car = One("Carro").transform;
        var moves = new List<float>();
        // 2000 frames is 40 s. Z rising in some frames and falling in others means the car drove
        // both ways along its line of destinations.
        for (int i = 0; i < 2000; i++)
        {
            float z = car.position.z;
            Run("wait 0.02");
            moves.Add(car.position.z - z);
        }
        Assert.True(moves.Max() > 0 && moves.Min() < 0);
    }

    [Fact]
    public void FireSoundsWhenAnEnemyEnters()
    {
        Load("gameplay");
        var audios = One("Fogo").GetComponent<AudioSource>();
        // A distance of 0 is below the radii's sum of 1 + 5, so the trigger fires in the next
        // frame.
        One("Enemy").transform.position = One("Fogo").transform.position;
        Run("wait 0.04");
        Assert.True(audios.clip.name == "fogo1" && audios.isPlaying);
        // Runs past the 5 s length of fogo1.
        Run("wait 5.1");
        Assert.Equal("fogo0", audios.clip.name);
    }

    [Fact]
    public void TreeFacesTheCamera()
    {
        Load("gameplay");
        Run("wait 1");
        var tree = One("Arvore").transform;
        var toCamera = (One("Main Camera").transform.position - tree.position).normalized;
        // Both vectors have length 1, so a distance under 0.01 means the same direction.
        Assert.True(Vector3.Distance(tree.forward, toCamera) < 0.01f);
    }

    // Not grabbed within 2 s of coming or of being let go; no bite while carrying; a second grab
    // keeps the time left.
    [Fact]
    public void GrabRules()
    {
        Load("gameplay");
        Run(Bite);
        Run("wait 0.1");
        Assert.False(GlobalManager.contar);
        Run("wait 3", "walk Arremesso", "wait 0.5");
        var thrown = One("Arremesso");
        Assert.True(Player.segurando);
        Run("press Space");
        Assert.False(One("Boca").activeSelf);
        Run("wait 1.5");
        Assert.True(!Player.segurando && One("bode").activeSelf && thrown.GetComponent<Animator>().GetBool("soltou"));
        Run("wait 1");
        Assert.True(Player.segurando);
        Assert.InRange(GlobalManager.tempo, 11, 13);
    }
}
