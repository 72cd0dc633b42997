/*
 * Plays back a course's intro camera sequence in a render control, one frame per tick of a
 * periodic multimedia timer. FromNkm locates the entry marked as the first intro camera.
 * SetupCamera builds an MKDSCamera for an entry and restarts the timer and model animations. Each
 * tick calls AdvanceFrame, which moves the camera along its route or fixed position, interpolates
 * the field of view and pushes the result to the render entity. When a camera's duration runs out,
 * the player can chain to the next entry via NextCamera.
 */
using LibLevelEditor.UI.InteractiveRenderControl;
using LibLevelEditor.UI.InteractiveRenderControl.RenderEntities;
using LibLevelEditor.Utils;
using LibNitroKart.MKDS;
using LibNitroKart.MKDS.NKM;
using static LibNitroKart.MKDS.NKM.Came;
using MarioKartToolbox.UI.InteractiveRenderControl.RenderEntities;

using static LibLevelEditor.Utils.Win32Util;
using LibLevelEditor.UI.InteractiveRenderControl.RenderGroups;

namespace MarioKartToolbox.MarioKart.MKDS
{
    public class MKDSCourseIntroPlayer : System.IDisposable
    {
        /// <summary>
        /// Passed by reference to timeSetEvent as user data; the callback does not read it.
        /// </summary>
        int _userContext;
        /// <summary>
        /// Read from the timer thread to decide whether a tick advances a frame.
        /// </summary>
        public bool Playing { get; private set; }

        /// <summary>
        /// When set, reaching the end of a camera moves on to its NextCamera instead of stopping.
        /// </summary>
        public bool AutoAdvance { get; set; }

        readonly NKMD _nkm;
        readonly InteractiveRenderControl _renderControl;
        readonly CourseIntroRenderEntity3D _renderEntity;

        MKDSCamera _camera;

        uint _timerId;
        /// <summary>
        /// Keeps the delegate referenced while the native timer holds it, so the garbage collector
        /// cannot reclaim it between ticks.
        /// </summary>
        TimerEventHandler _cameraCallback;

        /// <summary>
        /// Starts the timer immediately, but ticks do nothing until Play sets Playing.
        /// </summary>
        private MKDSCourseIntroPlayer(NKMD nkm, CameEntry firstCamera, InteractiveRenderControl renderControl, CourseIntroRenderEntity3D renderEntity)
        {
            _nkm = nkm;
            _renderControl = renderControl;
            _renderEntity = renderEntity;
            Playing = false;
            AutoAdvance = false;

            SetupCamera(firstCamera);
        }

        /// <summary>
        /// Selects the intro entity and draws the first frame so the view shows something before
        /// playback starts.
        /// </summary>
        public void PrepareRenderControl()
        {
            _renderControl.SelectedRenderEntity = _renderEntity;
            AdvanceFrame();
        }

        /// <summary>
        /// Playing is cleared while the camera is swapped so a tick cannot advance a half-built
        /// camera, then restored to its previous value.
        /// </summary>
        private void SetupCamera(CameEntry camera)
        {
            bool continuePlaying = Playing;
            Playing = false;
            
            KillTimer();
            
            _camera = new MKDSCamera();
            _camera.Came = camera;
            if (camera.Type == CameraType.Pathcam)
            {
                // Only path cameras get route information; AdvanceFrame relies on this for the
                // Pathcam branch.
                _camera.RouteInfo = new MKDSCamera.CameraRouteInfo(_camera.Came, _nkm);
            }

            // Restore play state
            Playing = continuePlaying;
            
            // Reset Animations
            if (_renderEntity.RenderGroups[0] is NSBMDRenderGroup3D rg0)
                rg0.ResetAnimations();
            
            if (_renderEntity.RenderGroups[1] is NSBMDRenderGroup3D rg1)
                rg1.ResetAnimations();
            
            StartTimer();
        }

        public void AdvanceFrame()
        {
            // The last camera in a chain (NextCamera == -1) runs 25 frames past its Duration; once
            // the end frame is reached, further calls do nothing.
            if (_camera.FrameCounter == (_camera.Came.NextCamera == -1 ? _camera.Came.Duration + 25 : _camera.Came.Duration))
            {
                return;
            }

            if (_camera.Came.Type == CameraType.Pathcam)
            {
                // RouteSpeed is fixed point with 4096 as 1.0, so 2048 moves half a unit per frame.
                _camera.UpdateRouteCamPos(_camera.Came.RouteSpeed / 4096.0f, _nkm);
            }
            else if (_camera.Came.Type == CameraType.Democam)
            {
                _camera.CameraPosition = _camera.Came.Position;
            }
            _camera.UpdateCameraTarget();

            if (_camera.Came.FovSpeed != 0)
            {
                // Sine and cosine are interpolated linearly between the begin and end values using
                // the progress from the previous frame, so the first frame shows the begin values.
                _camera.FovSin = _camera.Came.FieldOfViewBeginSine + (_camera.Came.FieldOfViewEndSine-_camera.Came.FieldOfViewBeginSine) * _camera.FovProgress;
                _camera.FovCos = _camera.Came.FieldOfViewBeginCosine + (_camera.Came.FieldOfViewEndCosine - _camera.Came.FieldOfViewBeginCosine) * _camera.FovProgress;

                // FovSpeed uses the same 4096 = 1.0 scale; progress is clamped so the view stops
                // at the end values.
                _camera.FovProgress += _camera.Came.FovSpeed / 4096.0f;
                if (_camera.FovProgress > 1)
                {
                    _camera.FovProgress = 1;
                }
            }
            else
            {
                _camera.FovSin = _camera.Came.FieldOfViewBeginSine;
                _camera.FovCos = _camera.Came.FieldOfViewBeginCosine;
            }

            Render();
            
            _camera.FrameCounter++;
            if (_renderEntity.RenderGroups[0] is NSBMDRenderGroup3D rg0)
                rg0.IncreaseAnimations(1);
            
            if (_renderEntity.RenderGroups[1] is NSBMDRenderGroup3D rg1)
                rg1.IncreaseAnimations(1);
            
            // At the end frame, playback stops unless AutoAdvance is on and a next camera exists;
            // GotoNextCamera then builds a new MKDSCamera, so counting restarts.
            if (_camera.FrameCounter == (_camera.Came.NextCamera == -1 ? _camera.Came.Duration + 25 : _camera.Came.Duration) && (!AutoAdvance || !GotoNextCamera()))
            {
                Playing = false;
            }
        }
        
        /// <summary>
        /// Called from the timer thread, so the invalidate is marshalled to the control's UI thread
        /// through BeginInvoke.
        /// </summary>
        void Render()
        {
            _renderEntity.CameraPosition = _camera.CameraPosition;

            // The angle from atan2 is multiplied by four and converted to degrees; an angle of 7.5
            // degrees becomes 30.
            _renderEntity.CameraFov = (float) System.Math.Atan2(_camera.FovSin, _camera.FovCos) * 4 * 180 / (float) System.Math.PI;
            _renderEntity.CameraDestination = _camera.CameraTarget;

            _renderControl.BeginInvoke(new System.Action(() =>
            {
                _renderControl.Invalidate();
            }));
        }

        /// <summary>
        /// Scans linearly for the first entry whose in-range NextCamera points at the current
        /// camera; returns false when none does.
        /// </summary>
        public bool GotoPreviousCamera()
        {
            CameEntry previous = null;
            foreach (CameEntry c in _nkm.Camera.Entries)
            {
                if (c.NextCamera >= 0 && c.NextCamera < _nkm.Camera.Entries.Count)
                {
                    if (_nkm.Camera[c.NextCamera] == _camera.Came)
                    {
                        previous = c;
                        break;
                    }
                }
            }
            if (previous == null)
            {
                return false;
            }

            SetupCamera(previous);
            return true;
        }

        public bool GotoNextCamera()
        {
            if (_camera.Came.NextCamera == -1)
            {
                return false;
            }

            SetupCamera(_nkm.Camera[_camera.Came.NextCamera]);
            return true;
        }

        private void StartTimer()
        {
            KillTimer();

            _cameraCallback = CameraTimerEvent;
            // Delay 17 ms with periodic mode (flag 1), about 59 ticks a second.
            _timerId = timeSetEvent(17, 0, _cameraCallback, ref _userContext, 1);
        }

        private void KillTimer()
        {
            if (_timerId != 0)
            {
                timeKillEvent(_timerId);
                _timerId = 0;
                _cameraCallback = null;
            }
        }

        private void CameraTimerEvent(uint id, uint msg, ref int userCtx, int rsv1, int rsv2)
        {
            // Ignores ticks from a timer that has since been replaced, and any tick while paused.
            if (_timerId != id || !Playing || _camera == null)
            {
                return;
            }

            AdvanceFrame();
        }

        public void Play()
        {
            Playing = true;
        }

        public void Pause()
        {
            Playing = false;
        }

        public void ResetCamera()
        {
            if (_camera != null)
            {
                SetupCamera(_camera.Came);
            }
        }

        /// <summary>
        /// Stops playback and the native timer.
        /// </summary>
        public void Dispose()
        {
            Playing = false;
            KillTimer();
        }

        /// <summary>
        /// The only way to create a player; returns null when no entry is marked FirtCamera.
        /// </summary>
        public static MKDSCourseIntroPlayer FromNkm(NKMD nkm, InteractiveRenderControl renderControl, CourseIntroRenderEntity3D renderEntity)
        {
            CameEntry firstCamera = null;
            foreach (CameEntry c in nkm.Camera.Entries)
            {
                if (c.FirstIntroCamera == CameIntroCamera.FirtCamera)
                {
                    firstCamera = c;
                    break;
                }
            }

            if (firstCamera == null)
            {
                return null;
            }

            return new MKDSCourseIntroPlayer(nkm, firstCamera, renderControl, renderEntity);
        }
    }
}
