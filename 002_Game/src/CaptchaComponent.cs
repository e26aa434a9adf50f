/*
 * Serves captcha requests for a player profile. On start it creates a character-matrix generator
 * and an in-memory repository and looks up the global GameDatabase. GetCaptchaTask and
 * ValidateAnswerTask then pass these to the profile's request methods. Static flags change
 * cooldown, ban checking and enabling for every instance at once. The IFastAccess members read and
 * write the three fields by integer token and pass other levels on to the base class.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;

namespace Game
{
    [Component("Meta/Captcha", false)]
    public class CaptchaComponent : Component, IFastAccess
    {
        [Debug("Captcha")] public static bool IsCaptchaEnabled { get; set; } = true;
        /// <summary>
        /// GetCaptchaTask ORs this with the caller's skipTimeInterval, so setting either one skips
        /// the cooldown.
        /// </summary>
        [Debug("Captcha")] public static bool SkipCaptchaCooldown { get; set; } = false;

        [Debug("Captcha")] public static bool SkipCaptchaBanCheck { get; set; } = false;

        private ICaptchaGenerator _generator;
        private ICaptchaRepository _repository;
        private GameDatabase _gameDatabase;


        /// <summary>
        /// Passed to CaptchaRequest together with the generator and repository.
        /// </summary>
        private const int MAX_PUZZLE_HEROES = 10;

        #region Implementation of Interface.IFastAccess

        /// <summary>
        /// Level 0 addresses this class: tokens 1, 2 and 3 set the generator, repository and
        /// database fields, and any other token throws FastAccessException. Any higher level goes
        /// to the base class method with the level reduced by one.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        {
                            _generator = (ICaptchaGenerator)value;
                            break;
                        }

                    case 2:
                        {
                            _repository = (ICaptchaRepository)value;
                            break;
                        }

                    case 3:
                        {
                            _gameDatabase = (GameDatabase)value;
                            break;
                        }

                    default:
                        {
                            throw new FastAccessException(token);
                        }
                }
            }
            else
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
            }
        }

        /// <summary>
        /// Uses the same token numbers and level handling as SetFastValue.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        {
                            return _generator;
                        }

                    case 2:
                        {
                            return _repository;
                        }

                    case 3:
                        {
                            return _gameDatabase;
                        }

                    default:
                        {
                            throw new FastAccessException(token);
                        }
                }
            }
            else
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Synchronized, so creating the map lazily and looking it up happen on one thread at a
        /// time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int jmv(FastTokenKey fastTokenKey, int level)
        {
            // The map is built on the first call and kept for later calls.
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(3)
                {
                    [new FastTokenKey("[Game.dll]Game.CaptchaComponent", "_generator")] = 1,
                    [new FastTokenKey("[Game.dll]Game.CaptchaComponent", "_repository")] = 2,
                    [new FastTokenKey("[Game.dll]Game.CaptchaComponent", "_gameDatabase")] = 3
                };
            }
            int value;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out value))
            {
                // Keys not declared here are resolved by Component, with the level increased by
                // one.
                value = Component.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // A local token keeps the field number in the low bits and the level from bit 24
                // up; for example, _repository at level 2 gives 2 | (2 << 24) = 0x02000002.
                value |= level << 24;
            }

            return value;
        }

        #endregion

        public override void OnStart()
        {
            base.OnStart();
            // These fields must be set before GetCaptchaTask or ValidateAnswerTask runs, since
            // both pass them on without checking.
            _generator = new CharactersMatrixProvider();
            _repository = new CaptchaInMemoryRepository();
            _gameDatabase = World.GetGlobalComponent<GameDatabase>();
        }

        public enum CaptchaSessionStatus
        {
            Valid,
            Expired,
            Banned
        }

        /// <summary>
        /// ct is not passed to CaptchaRequest; it is only checked after the request finishes or is
        /// cancelled.
        /// </summary>
        public async Task<CaptchaResponse> GetCaptchaTask(CancellationToken ct, PlayerProfileComponent profile, bool skipTimeInterval)
        {
            var response = new CaptchaResponse();

            try
            {
                response = await profile.CaptchaRequest(_repository, _generator, MAX_PUZZLE_HEROES, skipTimeInterval || SkipCaptchaCooldown, IsCaptchaEnabled, SkipCaptchaBanCheck);
            }
            catch (System.OperationCanceledException)
            {
                // A cancellation from the request does not propagate; it leaves a fresh response
                // with SetTimeout(false) applied.
                response.SetTimeout(false);
            }

            // If ct itself was cancelled, this throws, so the timeout response is returned only
            // when the cancellation came from elsewhere.
            ct.ThrowIfCancellationRequested();
            return response;
        }

        public async Task<CaptchaValidationResponse> ValidateAnswerTask(CancellationToken ct, PlayerProfileComponent profile, string id, List<KeyValuePair<string, int>> answer)
        {
            var response = new CaptchaValidationResponse();

            try
            {
                // Here ct is passed into the request, so cancelling it lands in the catch and then
                // in the throw below.
                response = await profile.ValidateAnswerRequest(ct, _repository, id, answer);
            }
            catch (System.OperationCanceledException)
            {
                response.SetTimeout(false);
            }

            ct.ThrowIfCancellationRequested();
            return response;
        }

        [Debug("Captcha")]
        public static void ResetCaptcha()
        {
            // Does nothing when there is no current profile.
            var profile = GameApplication.Instance.World.GetProfile();
            profile?.RestCaptcha();
        }
    }

}
