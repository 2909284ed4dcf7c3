/*
 * Hands out one shared instance of each of four manager types, creating it on first request. The
 * static GetService takes a static lock and forwards to the current factory, which is a ServiceBag
 * unless a DEBUG build replaces it through SetInnerFactory. That factory's GetServiceInternal then
 * picks the manager by comparing T with each known type.
 */
using System.Diagnostics;
using Galvolio.Controls.Helpers.Cursors;
using Galvolio.Managers.ColorPalettes;
using Galvolio.Managers.Documents;
using Galvolio.Managers.Tools;

namespace Galvolio.Managers
{
    public class ServiceBag : IServiceFactory 
    {
        private readonly object m_InstanceLock = new object();
        private DocumentManager m_documentManager;
        private CursorManager m_cursorManager;
        private ColorPaletteManager m_colorPaletteManager;
        private ToolManager m_toolManager;

        static IServiceFactory m_Instance = new ServiceBag();
        static readonly object m_StaticLock = new object();

        /// <summary>
        /// Conditional("DEBUG") drops calls to this method from callers compiled without DEBUG, so
        /// there m_Instance stays the ServiceBag created at type initialisation.
        /// </summary>
        [Conditional("DEBUG")]     // This method only enable during testing; productions clients use the real factory
        public static void SetInnerFactory(IServiceFactory factory)
        {
            lock (m_StaticLock)
            {
                m_Instance = factory;
            }
        }

        public static T GetService<T>()
            where T : class
        {
            // Holding m_StaticLock for the whole lookup serialises factory swaps and every lazy
            // creation reached through this method.
            lock (m_StaticLock)
            {
                return m_Instance.GetServiceInternal<T>();
            }
        }


        public T GetServiceInternal<T>() where T : class
        {
            // Types are compared exactly, so asking for a base class or interface of a manager
            // falls through to null.
            if (typeof (T) == typeof (ToolManager))
            {
                if (m_toolManager == null)
                {
                    lock (m_InstanceLock)
                    {
                        // The repeated null check inside the lock lets only one of two threads
                        // that passed the outer check construct the manager.
                        if (m_toolManager == null)
                        {
                            m_toolManager = new ToolManager();
                        }
                    }
                }

                return m_toolManager as T;
            }
            else if (typeof (T) == typeof (ColorPaletteManager))
            {
                if (m_colorPaletteManager == null)
                {
                    lock (m_InstanceLock)
                    {
                        if (m_colorPaletteManager == null)
                        {
                            m_colorPaletteManager = new ColorPaletteManager();
                        }
                    }
                }

                return m_colorPaletteManager as T;
            }
            else if (typeof (T) == typeof (CursorManager))
            {
                if (m_cursorManager == null)
                {
                    m_cursorManager = new CursorManager();
                }

                return m_cursorManager as T;
            }
            else if (typeof (T) == typeof (DocumentManager))
            {
                if (m_documentManager == null)
                {
                    m_documentManager = new DocumentManager();
                }

                return m_documentManager as T;
            }
            return null;
        }
    }
}
