/*
 * Plays a timed chain of nine boss explosion particle systems spread over a rectangle, then fades
 * the bloom. The constructor creates the systems at jittered 3x3 grid points and registers itself
 * as FXBatch.MasterExploder; nothing plays until Launch is called. Update must then run once per
 * frame. It plays one explosion per interval with a screen flash and calls FadeBloom on the last
 * one. After the fade duration it calls Destroy, which sets IsFinished and unregisters the object.
 */
using System;
using System.Collections.Generic;
using FlatRedBall;
using Microsoft.Xna.Framework;
using IxnoVik;
using IxnoVik.GraphicEngine;

namespace NorroLor
{
    public class SPG_MasterExploder
    {
        private const int MAX_EXPLOSION = 9;

        /***************************************************************
         * Members
         * ************************************************************/
        private bool _is_finished;
        /// <summary>
        /// Passed to FadeBloom with the last explosion; it starts as true.
        /// </summary>
        public bool SaveSettings;
        private List<SPG_ParticleHandler> _explosion_list;
        /// <summary>
        /// Stays -1 before Launch, then holds the next explosion to play. Reaching MAX_EXPLOSION
        /// switches Update to waiting for the fade.
        /// </summary>
        private int _index;
        private float _timer;
        private float _time_between_explosion;
        private float _fade_duration;

        /// <summary>
        /// Intensities handed to FadeBloom when the last explosion plays. Both start at 0 and can
        /// be changed any time before then.
        /// </summary>
        public float FadeBaseIntensity;
        public float FadeBloomIntensity;

        /****************************************************************
        * Properties
        * *************************************************************/
        public bool IsFinished { get { return _is_finished; } }

        /***************************************************************
         * Constructor
         * ************************************************************/
        public SPG_MasterExploder(Vector2 min, Vector2 max, int rnd_value, float height, float time, float fade_duration)
        {
            this._explosion_list = new List<SPG_ParticleHandler>(MAX_EXPLOSION);
            List<Vector3> v = new List<Vector3>(MAX_EXPLOSION);

            // Quarter steps place the grid at 25%, 50% and 75% of each side. For example, min.X 0
            // and max.X 8 give a step of 2 and columns at 2, 4 and 6 before jitter.
            float inter_x = (Math.Abs(max.X - min.X)) * 0.25f;
            float inter_y = (Math.Abs(max.Y - min.Y)) * 0.25f;

            for (int i = 1; i < 4; i++)
            {
                for (int j = 1; j < 4; j++)
                {
                    Vector3 vec = new Vector3(min.X + i * inter_x + FlatRedBallServices.Random.Next(-rnd_value, rnd_value),
                                                min.Y + j * inter_y + FlatRedBallServices.Random.Next(-rnd_value, rnd_value),
                                                height);
                    v.Add(vec);
                }
            }

            //ordonné de telle sorte que l'explosion parte du boss et tourne progressivement à droite
            v.Reverse(0, 4);
            v.Reverse(4, 5);
            v.Reverse(0, 3);
            v.Reverse(3, 3);
            v.Reverse(6, 3);

            for (int i = 0; i < MAX_EXPLOSION; i++)
            {
                SPG_ParticleHandler p = RenderManager.Instance.AddParticlesSystem("Explosion_Boss", v[i]);
                _explosion_list.Add(p);
            }
            _index = -1;
            _timer = 0;
            _time_between_explosion = time;
            _fade_duration = fade_duration;
            _is_finished = false;

            FadeBaseIntensity = 0f;
            FadeBloomIntensity = 0f;
            // FXBatch holds a single exploder reference, so a newer instance replaces this one
            // there.
            RenderManager.Instance.FXBatch.MasterExploder = this;
            SaveSettings = true;
        }

        /***************************************************************
         * Launch
         * ************************************************************/
        public void Launch()
        {
            _index = 0;
            // Setting the timer to the full interval makes the first explosion fire on the next
            // Update.
            _timer = _time_between_explosion;
        }

        /***************************************************************
         * Update
         * ************************************************************/
        public void Update()
        {
            // Before Launch, Update does nothing, not even advance the timer.
            if (_index == -1) return;
            if (_index < MAX_EXPLOSION)
            {
                if (_timer >= _time_between_explosion && _explosion_list[_index] != null)
                {
                    _explosion_list[_index].Play();
                    IxnoVik.SP_Game.AudioManager.PlaySound("Explosion");
                    // Every explosion but the ninth flashes the screen for one interval; the ninth
                    // starts the bloom fade instead.
                    if (_index < MAX_EXPLOSION - 1)
                        RenderManager.Instance.Flash(5.0f, 5.0f, _time_between_explosion);
                    else
                        RenderManager.Instance.FadeBloom(FadeBloomIntensity, FadeBaseIntensity, _fade_duration, SaveSettings);

                    _index++;
                    _timer = 0;
                }
            }
            else
            {
                if (_timer > _fade_duration)
                    Destroy();
            }
            // The timer advances after the checks. With an interval of 0.5 s, explosions play at
            // about 0, 0.5 and so on up to 4.0 s after Launch. Destroy follows once the fade
            // duration has passed after the last one.
            _timer += TimeManager.SecondDifference;
        }

        /***************************************************************
         * Destroy
         * ************************************************************/
        public void Destroy()
        {
            // Only the list of handlers is cleared. Callers polling IsFinished see true from now
            // on.
            _is_finished = true;
            _explosion_list.Clear();
            RenderManager.Instance.FXBatch.MasterExploder = null;
        }
    }
}
