/*
 * Reads the settings object from AutodriveConfig.xml in the settings folder through XmlIo, with
 * the path fixed when the instance is built. SaveConfig writes to a separate hard-coded path and
 * is marked obsolete for tests.
 */
using System;

namespace Autodrive
{
    internal class ConfigurationHandling
    {
        private readonly string _fullPath;

        internal ConfigurationHandling()
        {
            _fullPath = CommonFunctions.FileRepositoryPath + "\\AutodriveConfig.xml";
        }

        [Obsolete("For tests only!")]
        internal void SaveConfig(ConfigurationContainer config)
        {
            new XmlIo("a:\\AutodriveConfig.xml").Save(config);
        }

        internal ConfigurationContainer ReadConfig()
        {
            return new XmlIo(_fullPath).Load<ConfigurationContainer>();
        }
    }
}
