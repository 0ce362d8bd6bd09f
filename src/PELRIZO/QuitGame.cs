/*
 * Quits the application when Escape is pressed. EndGame can also be called directly, for example
 * from a UI button.
 */
using UnityEngine;

// Escキーを押すとゲームを終了する。

namespace PELRIZO
{
    public class QuitGame : MonoBehaviour
    {
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                EndGame();
            }
        }

        public void EndGame()
        {
            Application.Quit();
        }
    }
}
