/*
 * Moves this object along its splineMove path in step with the game: GameController's static
 * start, pause, resume and end events call StartMove, Pause, Resume and Stop on the component,
 * which RequireComponent keeps present for Awake to fetch.
 */
using UnityEngine;
using SWS;

namespace RALSALIO {
    [RequireComponent(typeof(splineMove))]
    public class CarMove : MonoBehaviour {

        private splineMove mSplineMove;

        void Awake()
        {
			mSplineMove = GetComponent<splineMove> ();
        }

        /// <summary>
        /// Each handler added here on static events is removed in OnDisable, so a disabled or
        /// destroyed car no longer reacts.
        /// </summary>
        void OnEnable()
        {
            GameController.OnGameStart += GameController_OnGameStart;
            GameController.OnGameResume += GameController_OnGameResume;
            GameController.OnGameEnd += GameController_OnGameEnd;
            GameController.OnGamePause += GameController_OnGamePause;
        }

        void OnDisable()
        {
            GameController.OnGameStart -= GameController_OnGameStart;
            GameController.OnGameResume -= GameController_OnGameResume;
            GameController.OnGameEnd -= GameController_OnGameEnd;
            GameController.OnGamePause -= GameController_OnGamePause;
        }

        private void GameController_OnGamePause(GameController gc)
        {
            mSplineMove.Pause();
        }

        private void GameController_OnGameEnd(GameController gc)
        {
            mSplineMove.Stop();
        }

        private void GameController_OnGameStart(GameController gc)
        {
            mSplineMove.StartMove();
        }

        private void GameController_OnGameResume(GameController gc)
        {
            mSplineMove.Resume();
        }
    }
}
