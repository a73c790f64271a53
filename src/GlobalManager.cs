/*
 * Holds the round's shared static state (the countdown, whether it runs, the score and the
 * game-over flag), which other scripts set directly. Each frame it shows the score and ticks the
 * timer while contar is true. It calls GameOver when the timer reaches zero or when another script
 * sets gameOver.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GlobalManager : MonoBehaviour {

    public static float tempo;
    public static bool contar;
    public static bool gameOver;

    public Text text_tempo;
    public Text text_score;
    public Canvas imagemBatida;
    public Canvas gameOverCanvas;

    public static int pontos;

    bool fim;

    void Start () {
        imagemBatida.gameObject.SetActive(false);
        tempo = 15;
        gameOverCanvas.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update() {
        text_score.text = "Score: " + pontos;
        if (contar)
        {
            tempo -= Time.deltaTime;
            // The cast truncates, so 14.7 seconds shows as "Time: 14".
            text_tempo.text = "Time: " + (int)tempo;
        }
        else if (!gameOver)
        {
            text_tempo.text = " ";
        }

        if (tempo <= 0)
        {
            GameOver();
        }

        // fim makes a flag set by another script run GameOver only once.
        if (gameOver && !fim)
        {
            GameOver();
        }
    }

    void GameOver()
    {
        gameOver = true;
        text_tempo.text = "Game Over";
        gameOverCanvas.gameObject.SetActive(true);
        Player.morto = true;
        fim = true;
    }

    public void AparecerImagem()
    {
        imagemBatida.gameObject.SetActive(true);
    }

    public void DesaparecerImagem()
    {
        imagemBatida.gameObject.SetActive(false);
    }

    /// <summary>
    /// Static fields persist across scene loads, so Restart resets each of them before reloading
    /// "gameplay".
    /// </summary>
    public void Restart()
    {
        contar = false;
        tempo = 15;
        gameOverCanvas.gameObject.SetActive(false);
        imagemBatida.gameObject.SetActive(false);
        Player.segurando = false;
        gameOver = false;
        pontos = 0;
        fim = false;
        Application.LoadLevel("gameplay");
    }
}
