/*
 * Holds one shared instance that loads the settings on first use and checks their Version against
 * the running assembly. Callers get it through CreateOrGetThis, which builds it under a lock. If
 * loading throws, no instance is stored and the next call tries again. ReReadConfiguration swaps
 * in freshly read settings; ConfigVersionIsValid keeps the value set at construction.
 */
using System;
using System.Reflection;

namespace Autodrive
{
    internal class ConfigurationProvider
    {
        private static readonly object SyncLock = new object();
        private static ConfigurationProvider myself;

        private ConfigurationProvider()
        {
            Configuration = new ConfigurationHandling().ReadConfig();
            VerifyConfigVersion();
        }

        internal ConfigurationContainer Configuration { get; private set; }

        internal bool ConfigVersionIsValid { get; set; }

        public void ReReadConfiguration()
        {
            Configuration = new ConfigurationHandling().ReadConfig();
        }

        internal static ConfigurationProvider CreateOrGetThis()
        {
            lock(SyncLock)
            {
                return myself ?? (myself = new ConfigurationProvider());
            }
        }

        private void VerifyConfigVersion()
        {
            Version scriptDllVersion = Assembly.GetExecutingAssembly().GetName().Version;
            int configContainerVersion = Configuration.Version;
            if (scriptDllVersion.Major == configContainerVersion)
            {
                ConfigVersionIsValid = true;
                return;
            }

            ConfigVersionIsValid = false;
        }
    }
}
