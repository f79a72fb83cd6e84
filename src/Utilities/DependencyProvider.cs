/*
 * Process-wide holder that hands out the menu manager; the holder itself is created on the first
 * read of Instance.
 */
using SyviTor.DAL;
using SyviTor.Manager;
using SyviTor.Manager.Interfaces;

namespace SyviTor.Utilities
{
    public class DependencyProvider
    {
        private static DependencyProvider instance;

        private IGetMenuManager getMenuManager;
        public static DependencyProvider Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DependencyProvider();
                }

                return instance;
            }
        }
        /// <summary>
        /// Builds a GetMenuManager over a new DataService on the first read and reuses it
        /// afterwards. The setter can swap in another implementation, and assigning null makes the
        /// next read build a fresh default.
        /// </summary>
        public IGetMenuManager GetMenuManager
        {
            get
            {
                if (getMenuManager == null)
                {
                    getMenuManager = new GetMenuManager(new DataService());
                }


                return getMenuManager;
            }
            set
            {
                getMenuManager = value;
            }
        }
    }
}
