/*
 * Entry script that loads the settings and routes every key press to KeyHandling, but only if the
 * settings exist and have the right version. On a missing file or a wrong version it shows a red
 * message. It then returns before KeyDown is subscribed, so the script stays inert.
 */
using System.IO;
using GTA;

namespace Autodrive
{
    public class Core : Script
    {
        private readonly KeyHandling _keyHandling;

        public Core()
        {
            ConfigurationProvider configProvider;
            try
            {
                configProvider = ConfigurationProvider.CreateOrGetThis();
            }
            catch(FileNotFoundException)
            {
                CommonFunctions
                    .DisplayText("~r~Autodrive: Configuration file not found! Please read the guide for troubleshooting.~w~", 10000);
                return;
            }

            // A wrong version also leaves _keyHandling unset and no key handler attached, so
            // OnKeyDown never runs.
            if (!configProvider.ConfigVersionIsValid)
            {
                CommonFunctions
                    .DisplayText("~r~Autodrive: Wrong configuration file version found! Please read the guide for troubleshooting.~w~", 10000);
                return;
            }

            _keyHandling = new KeyHandling(this);

            KeyDown += OnKeyDown;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            _keyHandling.HandleKey(e);
        }
    }
}
