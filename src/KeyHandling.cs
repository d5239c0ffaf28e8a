/*
 * Maps key presses to DriverHandling actions. HandleKey passes each press through every handler in
 * a fixed order. Each handler builds or looks up its binding, compares it with KeyIs and calls
 * DriverHandling only on a match. Configured bindings are looked up by name in the shared provider
 * on every press. Altitude, honk and siren use fixed keys with no modifiers. The navigation
 * toggles reread the settings file before acting.
 */
using System.Windows.Forms;
using GTA;
using KeyEventArgs = GTA.KeyEventArgs;

namespace Autodrive
{
    public class KeyHandling : Script
    {
        private readonly ConfigurationProvider _configProvider;
        private readonly DriverHandling _driverHandling;

        /// <summary>
        /// Leaves the provider and driver handling unset; only the Core constructor wires them up.
        /// </summary>
        public KeyHandling()
        {
        }

        public KeyHandling(Core core)
        {
            Core = core;
            _configProvider = ConfigurationProvider.CreateOrGetThis();
            _driverHandling = new DriverHandling(this);
        }

        public Core Core { get; private set; }

        /// <summary>
        /// No handler stops the others, so one press can match several; a plain S runs
        /// AtToggleSiren and then AtDecreaseAltitude.
        /// </summary>
        internal void HandleKey(KeyEventArgs e)
        {
            // Autodrive
            AtToggleStaticTargetNavigation(e);
            AtToggleMovingTargetNavigation(e);

            // Speed and honk
            AtSpeedUp(e);
            AtSlowDown(e);
            AtHonk(e);
            AtToggleSiren(e);

            // Low altitude
            AtDecreaseAltitude(e);
            AtIncreaseAltitude(e);

            // Landing mode
            AtTriggerLanding(e);
        }

        /// <summary>
        /// Fixed key, not read from the settings; S is also the siren key, but in a helicopter flight
        /// it only changes altitude.
        /// </summary>
        private void AtDecreaseAltitude(KeyEventArgs e)
        {
            // Each S press passes -20 and each W press +20 to ChangeAltitude.
            const int STEP = -20;

            // With no modifiers set, Shift+S, Ctrl+S or Alt+S won't match, since KeyIs compares
            // modifiers exactly.
            var keyContainer = new KeyContainer {Key = Keys.S};

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            _driverHandling.ChangeAltitude(STEP);
        }

        private void AtIncreaseAltitude(KeyEventArgs e)
        {
            const int STEP = 20;
            var keyContainer = new KeyContainer {Key = Keys.W};

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            _driverHandling.ChangeAltitude(STEP);
        }

        private void AtHonk(KeyEventArgs e)
        {
            var keyContainer = new KeyContainer {Key = Keys.G};

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            _driverHandling.Honk();
        }

        private void AtSlowDown(KeyEventArgs e)
        {
            // Speed moves by one unit per press in either direction.
            const int STEP = -1;
            KeyContainer keyContainer = GetKeyContainer("SlowDown");

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            _driverHandling.ChangeSpeed(STEP);
        }

        private void AtSpeedUp(KeyEventArgs e)
        {
            const int STEP = 1;
            KeyContainer keyContainer = GetKeyContainer("SpeedUp");

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            _driverHandling.ChangeSpeed(STEP);
        }

        private void AtToggleStaticTargetNavigation(KeyEventArgs e)
        {
            KeyContainer keyContainer = GetKeyContainer("ToggleStaticTargetNavigation");

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            // Rereads the settings first, so edits to the file take effect each time navigation is
            // toggled, without reloading the script.
            _configProvider.ReReadConfiguration();
            // The request flag is already flipped when ToggleStaticTargetNavigation runs.
            _driverHandling.AutodriveRequested = !_driverHandling.AutodriveRequested;

            _driverHandling.ToggleStaticTargetNavigation();
        }

        private void AtToggleMovingTargetNavigation(KeyEventArgs e)
        {
            KeyContainer keyContainer = GetKeyContainer("ToggleMovingTargetNavigation");

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            _configProvider.ReReadConfiguration();
            // Same order as the static toggle; both toggles flip the same AutodriveRequested flag.
            _driverHandling.AutodriveRequested = !_driverHandling.AutodriveRequested;

            _driverHandling.ToggleMovingTargetNavigation();
        }

        private void AtToggleSiren(KeyEventArgs e)
        {
            // Same binding as AtDecreaseAltitude, so both fire for a plain S press.
            var keyContainer = new KeyContainer {Key = Keys.S};

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            _driverHandling.ToggleSiren();
        }

        private void AtTriggerLanding(KeyEventArgs e)
        {
            KeyContainer keyContainer = GetKeyContainer("TriggerLanding");

            if (!KeyIs(keyContainer, e))
            {
                return;
            }

            _driverHandling.TriggerLanding();
        }

        /// <summary>
        /// Searches the bindings by exact, case-sensitive Name on each call. A missing entry shows
        /// an error and returns null. KeyIs treats null as no match, so the error reappears on
        /// every key press.
        /// </summary>
        private KeyContainer GetKeyContainer(string keyName)
        {
            KeyContainer keyContainer = _configProvider.Configuration.Keys.Find(c => c.Name == keyName);

            if (keyContainer == null)
            {
                CommonFunctions.DisplayText("Error: Key configuration not found! Check KeyContainer.Name", 5000);
            }

            return keyContainer;
        }

        /// <summary>
        /// A null binding never matches. Otherwise Key and the Alt, Ctrl and Shift states must all
        /// be equal, so a binding without modifiers rejects a press with any modifier held.
        /// </summary>
        private static bool KeyIs(KeyContainer keyContainer, KeyEventArgs keyEventArgs)
        {
            return keyContainer != null &&
                   keyContainer.Alt == keyEventArgs.Alt &&
                   keyContainer.Ctrl == keyEventArgs.Control &&
                   keyContainer.Shift == keyEventArgs.Shift &&
                   keyContainer.Key == keyEventArgs.Key;
        }
    }
}
