/*
 * Tracks keyboard state and routes device input to bound game inputs, in a component that keeps
 * updating while paused. Key changes from the tracked keyboard flow through OnKeyChanged into
 * per-key state. That state feeds GetKey/GetKeyDown/GetKeyUp, single-key listeners, and ordered
 * key combos that listen to the component's own press and release events. Each registered bindable
 * input is bound through its preset to every connected device, and any connect or disconnect
 * unbinds everything and rebinds against the new device list. Each update clears the previous
 * down/up flags, updates gamepads, lets every device dispatch, then commits every registered
 * input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.Input;

namespace Ixtarex.Engine
{
    [Component("Input/Game Input Manager", true)]
    public class GameInputManagerComponent : Component
    {
        /// <summary>
        /// Per-key state kept in an array of structs; callers always reach it through the array
        /// element, so state changes and event subscriptions land in place rather than on a copy.
        /// </summary>
        private struct KeyState
        {
            private bool _pressed;

            /// <summary>
            /// One-update flags set by OnKeyChanged and reset by ClearKeyTransitionalStates.
            /// </summary>
            public bool WasPressed;
            public bool WasReleased;

            public bool IsPressed
            {
                get
                {
                    return this._pressed;
                }
                set
                {
                    // PressEvent fires on every assignment of true, even when the key is already
                    // held. ReleaseEvent fires only on a held-to-released transition.
                    if (value)
                        this.PressEvent?.Invoke();
                    else
                        if (this._pressed)
                        this.ReleaseEvent?.Invoke();

                    this._pressed = value;
                }
            }

            public event Action PressEvent;

            public event Action ReleaseEvent;
        }

        /// <summary>
        /// A key sequence whose order matters: it counts as pressed only when its last key goes
        /// down while all earlier keys are already held.
        /// </summary>
        private class KeyCombo
        {
            public readonly Keyboard.Key[] Keys;
            public bool IsPressed;
            private readonly bool[] keyState;

            public event Action PressEvent;

            public event Action ReleaseEvent;

            public bool HasEvent
            {
                get
                {
                    return this.PressEvent != null || this.ReleaseEvent != null;
                }
            }

            public KeyCombo(Keyboard.Key[] keys)
            {
                this.Keys = keys;
                // Held flags start false, whatever keys are already down when the combo is
                // created.
                this.keyState = new bool[keys.Length];
            }

            /// <summary>
            /// For combo [A, B], pressing A then B fires PressEvent on B. Pressing B then A does
            /// not, because A is not in the last position. wasAlreadyPressed stops the last key
            /// from firing again while the whole combo is already held.
            /// </summary>
            public void OnKeyPress(Keyboard.Key key)
            {
                var wasAlreadyPressed = this.keyState.All(x => x);
                var keyPosition = Array.FindIndex(this.Keys, x => x == key);

                if (keyPosition >= 0)
                    this.keyState[keyPosition] = true;

                if (keyPosition == this.Keys.Length - 1 && !wasAlreadyPressed)
                {
                    if (this.keyState.All(x => x))
                    {
                        this.IsPressed = true;
                        this.PressEvent?.Invoke();
                    }
                }
            }

            /// <summary>
            /// Fires ReleaseEvent when a member key is released while all were held, so only the
            /// first release of a full combo fires. Keys outside the combo are ignored.
            /// </summary>
            public void OnKeyRelease(Keyboard.Key key)
            {
                var wasAlreadyReleased = this.keyState.All(x => x);
                var keyPosition = Array.FindIndex(this.Keys, x => x == key);
                if (keyPosition >= 0)
                    this.keyState[keyPosition] = false;

                if (wasAlreadyReleased && keyPosition >= 0)
                {
                    this.IsPressed = false;
                    this.ReleaseEvent?.Invoke();
                }
            }
        }

        /// <summary>
        /// Pairs a bindable input with the preset that binds it to devices; Unbind clears the
        /// preset's bindings through UnbindAll.
        /// </summary>
        private class RegisteredInput
        {
            public readonly IBindableInput BindableInput;
            public readonly GameInputPreset Preset;

            public RegisteredInput(IBindableInput bindableInput, GameInputPreset preset)
            {
                this.BindableInput = bindableInput;
                this.Preset = preset;
            }

            public void Bind(IInputDevice device)
            {
                this.Preset.BindDevice(device, this.BindableInput);
            }

            public void Unbind()
            {
                this.Preset.UnbindAll();
            }
        }

        /// <summary>
        /// Indexed by each key's integer value and sized by the number of Keyboard.Key values.
        /// </summary>
        private readonly KeyState[] keyboardKeyStates = new KeyState[Enum.GetValues(typeof(Keyboard.Key)).Length];
        /// <summary>
        /// Keys whose WasPressed or WasReleased flag was set since the last clear. A key may be
        /// queued more than once, and clearing it twice does no harm.
        /// </summary>
        private readonly Queue<Keyboard.Key> keysWithTransitionalState = new Queue<Keyboard.Key>();
        private readonly List<KeyCombo> keyCombos = new List<KeyCombo>();
        /// <summary>
        /// Name of the most recently pressed key; any key release resets it to empty, even while
        /// another key is still held.
        /// </summary>
        private string KeyPressed = "";

        public event Action<Keyboard.Key> KeyPressedEvent;
        public event Action<Keyboard.Key> KeyReleasedEvent;

        private Keyboard _keyboard;
        private Keyboard keyboard
        {
            get
            {
                return this._keyboard;
            }
            set
            {
                // Detaching a keyboard with no replacement forces every key to released, which
                // fires single-key release listeners for held keys. Combos and KeyReleasedEvent
                // are not told, because this bypasses OnKeyChanged.
                if (this._keyboard != null)
                {
                    if (value == null)
                    {
                        for (int i = 0; i < keyboardKeyStates.Length; i++)
                        {
                            keyboardKeyStates[i].IsPressed = false;
                        }
                    }
                    this._keyboard.KeyChangedEvent -= OnKeyChanged;
                }

                this._keyboard = value;
                if (this._keyboard != null)
                {
                    this._keyboard.KeyChangedEvent += OnKeyChanged;
                    // Resyncs state from the new keyboard. Keys already down fire their single-key
                    // PressEvent listeners through the setter, but combos and KeyPressedEvent are
                    // not notified.
                    for (int i = 0; i < keyboardKeyStates.Length; i++)
                    {
                        keyboardKeyStates[i].IsPressed = this._keyboard.IsKeyDown((Keyboard.Key)i);
                    }
                }
            }
        }

        public GamepadSettings GamepadSettings
        {
            get
            {
                return InputManager.GamepadSettings;
            }
            set
            {
                InputManager.GamepadSettings = value;
            }
        }

        /// <summary>
        /// Ignores reports that repeat the stored state, so flags and public events fire once per
        /// real transition. Combos learn of keys only through KeyPressedEvent and KeyReleasedEvent.
        /// </summary>
        private void OnKeyChanged(Keyboard.Key key, bool pressed)
        {
            if (this.keyboardKeyStates[(int)key].IsPressed != pressed)
            {
                this.keyboardKeyStates[(int)key].IsPressed = pressed;
                if (pressed)
                {
                    this.KeyPressed = key.ToString();
                    this.keyboardKeyStates[(int)key].WasPressed = true;

                    KeyPressedEvent?.Invoke(key);
                }
                else
                {
                    this.KeyPressed = "";
                    this.keyboardKeyStates[(int)key].WasReleased = true;

                    KeyReleasedEvent?.Invoke(key);
                }

                // Queued so the clear resets only the keys that changed, instead of scanning the
                // whole array.
                this.keysWithTransitionalState.Enqueue(key);
            }
        }

        private void ClearKeyTransitionalStates()
        {
            while (this.keysWithTransitionalState.Count > 0)
            {
                var key = this.keysWithTransitionalState.Dequeue();
                this.keyboardKeyStates[(int)key].WasPressed = false;
                this.keyboardKeyStates[(int)key].WasReleased = false;
            }
        }

        public string GetKeyWasPressed()
        {
            return KeyPressed;
        }

        public bool GetKey(Keyboard.Key key)
        {
            return keyboardKeyStates[(int)key].IsPressed;
        }

        /// <summary>
        /// True from the press report until the next OnUpdate clears the transitional flags.
        /// </summary>
        public bool GetKeyDown(Keyboard.Key key)
        {
            return keyboardKeyStates[(int)key].WasPressed;
        }

        public bool GetKeyUp(Keyboard.Key key)
        {
            return keyboardKeyStates[(int)key].WasReleased;
        }

        /// <summary>
        /// With no extra keys, the listener goes on the single key's state; otherwise it goes on a
        /// combo in the given order. Removing before adding keeps a listener from being registered
        /// twice.
        /// </summary>
        public void AddKeyPressListener(Action listener, Keyboard.Key key, params Keyboard.Key[] keys)
        {
            if (keys.Length == 0)
            {
                this.keyboardKeyStates[(int)key].PressEvent -= listener;
                this.keyboardKeyStates[(int)key].PressEvent += listener;
                return;
            }

            var combo = GetComboOrCreate(new[] { key }.Concat(keys).ToArray());
            combo.PressEvent -= listener;
            combo.PressEvent += listener;
        }

        public void RemoveKeyPressListener(Action listener, Keyboard.Key key, params Keyboard.Key[] keys)
        {
            if (keys.Length == 0)
            {
                this.keyboardKeyStates[(int)key].PressEvent -= listener;
                return;
            }

            // Matches the exact ordered sequence, so [A, B] and [B, A] are different combos. An
            // unknown sequence does nothing.
            var sequence = new[] { key }.Concat(keys).ToArray();
            var combo = this.keyCombos.FirstOrDefault(x => x.Keys.SequenceEqual(sequence));
            if (combo != null)
            {
                combo.PressEvent -= listener;
                // Drops the combo and its key-event subscriptions once neither press nor release
                // listeners remain.
                ReleaseComboIfUnused(combo);
            }
        }

        public void AddKeyReleaseListener(Action listener, Keyboard.Key key, params Keyboard.Key[] keys)
        {
            if (keys.Length == 0)
            {
                this.keyboardKeyStates[(int)key].ReleaseEvent -= listener;
                this.keyboardKeyStates[(int)key].ReleaseEvent += listener;
                return;
            }

            var combo = GetComboOrCreate(new[] { key }.Concat(keys).ToArray());
            combo.ReleaseEvent -= listener;
            combo.ReleaseEvent += listener;
        }

        public void RemoveKeyReleaseListener(Action listener, Keyboard.Key key, params Keyboard.Key[] keys)
        {
            if (keys.Length == 0)
            {
                this.keyboardKeyStates[(int)key].ReleaseEvent -= listener;
                return;
            }

            var sequence = new[] { key }.Concat(keys).ToArray();
            var combo = this.keyCombos.FirstOrDefault(x => x.Keys.SequenceEqual(sequence));
            if (combo != null)
            {
                combo.ReleaseEvent -= listener;
                ReleaseComboIfUnused(combo);
            }
        }

        private KeyCombo GetComboOrCreate(Keyboard.Key[] keys)
        {
            // Listeners that use the same ordered keys share one combo. A new combo subscribes to
            // the component's key events so it sees every press and release.
            var combo = this.keyCombos.FirstOrDefault(x => x.Keys.SequenceEqual(keys));
            if (combo == null)
            {
                combo = new KeyCombo(keys);
                KeyPressedEvent += combo.OnKeyPress;
                KeyReleasedEvent += combo.OnKeyRelease;

                this.keyCombos.Add(combo);
            }
            return combo;
        }

        private void ReleaseComboIfUnused(KeyCombo combo)
        {
            if (!combo.HasEvent)
            {
                KeyPressedEvent -= combo.OnKeyPress;
                KeyReleasedEvent -= combo.OnKeyRelease;

                this.keyCombos.Remove(combo);
            }
        }

        private List<RegisteredInput> registeredInputs = new List<RegisteredInput>();
        private readonly List<IInputDevice> connectedDevices = new List<IInputDevice>();

        public Dictionary<string, GameInputPreset> loadedPresets = new Dictionary<string, GameInputPreset>();

        public GameInputManagerComponent()
        {
            UpdateOnPause = true;
        }

        public override void OnStart()
        {
            base.OnStart();
            // Subscribes after the device check, then adds the devices already connected so each
            // one goes through the same bind path.
            InputManager.CheckConnectedDevices();

            InputManager.OnDeviceConnect += OnDeviceConnected;
            InputManager.OnDeviceDisconnect += OnDeviceDisconnected;

            foreach (var device in InputManager.ConnectedDevices)
            {
                AddDevice(device);
            }
        }

        public void Init(string path)
        {
        }


        public override void OnUpdate()
        {
            base.OnUpdate();
            // Clears flags set since the previous update before gamepads update and devices
            // dispatch.
            ClearKeyTransitionalStates();

            InputManager.UpdateGamepadState();
            DispatchInputs(this.World.DeltaTime);
        }

        public override void OnStop()
        {
            base.OnStop();
            InputManager.OnDeviceConnect -= OnDeviceConnected;
            InputManager.OnDeviceDisconnect -= OnDeviceDisconnected;

            // Removes devices from the end until none are left. Each removal rebinds inputs
            // against the remaining devices and, for the tracked keyboard, releases all keys.
            while (this.connectedDevices.Count > 0)
            {
                this.RemoveDevice(this.connectedDevices[this.connectedDevices.Count - 1]);
            }
        }

        public void BindGameInput(IBindableInput gameInput, GameInputPreset preset)
        {
            //We remove first because we want to send unbind messages before rebinding the input.
            UnbindGameInput(gameInput);

            if (gameInput != null)
            {
                RegisteredInput registeredInput = new RegisteredInput(gameInput, preset);

                lock (registeredInputs)
                {
                    if (registeredInput != null)
                    {
                        // The newest registration goes first, so DispatchInputs commits it first.
                        // It is then bound to every device already connected.
                        registeredInputs.Insert(0, registeredInput);
                    }
                }

                foreach (IInputDevice device in connectedDevices)
                {
                    registeredInput.Bind(device);
                }
            }
        }

        public void UnbindGameInput(IBindableInput gameInput)
        {
            if (gameInput != null)
            {
                // Every registration for this input is unbound through its preset, and only then
                // are all of them removed from the list.
                foreach (var input in registeredInputs)
                {
                    if (input.BindableInput == gameInput)
                    {
                        input.Unbind();
                    }
                }

                lock (registeredInputs)
                {
                    registeredInputs.RemoveAll(x => x.BindableInput == gameInput);
                }
            }
        }

        private void BindAll()
        {
            foreach (var input in registeredInputs)
            {
                foreach (var device in connectedDevices)
                {
                    input.Bind(device);
                }
            }
        }

        private void UnbindAll()
        {
            foreach (var input in registeredInputs)
            {
                input.Unbind();
            }
        }

        public void DispatchInputs(Time dt)
        {
            lock (connectedDevices)
            {
                foreach (var device in connectedDevices)
                {
                    device?.Dispatch(dt);
                }
            }

            // Must be done after all devices have dispatched their inputs
            lock (registeredInputs)
            {
                foreach (var input in registeredInputs)
                {
                    input?.BindableInput.Commit();
                }
            }
        }

        private void OnDeviceConnected(IInputDevice device)
        {
            //Unbind, otherwise we risk binding a single input twice
            UnbindAll();

            lock (connectedDevices)
            {
                // A null device is not stored, but the unbind and rebind cycle still runs.
                if (device != null)
                    connectedDevices.Add(device);
            }
            BindAll();

            // The most recently connected keyboard replaces any tracked one. The previous
            // keyboard's handler is detached and states are resynced from the new one without
            // release events.
            if (device is Keyboard)
            {
                this.keyboard = device as Keyboard;
            }
        }

        private void OnDeviceDisconnected(IInputDevice device)
        {
            //Unbind, otherwise device would remain bound and receive events after it has been
            //removed from connectedDevices (so after it's supposed to be removed...)
            UnbindAll();
            lock (connectedDevices)
            {
                connectedDevices.Remove(device);
            }

            //Rebind 
            BindAll();

            // Only the tracked keyboard clears tracking, and clearing through the setter releases
            // every held key.
            if (device == this.keyboard)
            {
                this.keyboard = null;
            }
        }

        /// <summary>
        /// Runs the same path as the InputManager connect event, including rebinding and keyboard
        /// tracking.
        /// </summary>
        public void AddDevice(IInputDevice device)
        {
            OnDeviceConnected(device);
        }

        public void RemoveDevice(IInputDevice device)
        {
            OnDeviceDisconnected(device);
        }
    }
}
