/*
 * Settings read from the XML file: driver model choices, traffic-law flags, key bindings looked up
 * by Name, and a Version that must equal the script assembly's major version.
 */
using System.Collections.Generic;

namespace Autodrive
{
    public class ConfigurationContainer
    {
        public bool AllowRandomDriverModel { get; set; }

        public bool AlwaysDriveYourself { get; set; }

        public string DriverModel { get; set; }

        public List<KeyContainer> Keys { get; set; }

        public bool ObeyTrafficLawsOnLowSpeed { get; set; }

        public bool ObeyTrafficLawsOnPatrolSpeed { get; set; }

        public int Version { get; set; }
    }
}
