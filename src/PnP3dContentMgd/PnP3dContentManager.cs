/*
 * Keeps a process-wide registry of content adapters keyed by content-domain string. It is created
 * on first request with the ACP and generic adapters already registered. ParameterMerger, for one,
 * asks it for the "P3D" domain and casts the result.
 */
using System;
using System.Security;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    public class PnP3dContentManager
    {
        #region private data members

        private static PnP3dContentManager s_pConManager = null;
        readonly Dictionary<string, PnP3dContentAdapter> m_adapters = new Dictionary<string, PnP3dContentAdapter>(); 

        #endregion
        //ctor
        public PnP3dContentManager()
        {
            PnP3dACPAdapter acpAdapter = new PnP3dACPAdapter();
            PnP3dGenericAdapter genericAdapter = new PnP3dGenericAdapter();

            registerAdapter(acpAdapter.m_strContentDomain, acpAdapter);
            registerAdapter(genericAdapter.m_strContentDomain, genericAdapter);
        }

        #region public functions

        public void registerAdapter(
            string contentDomain,
            PnP3dContentAdapter pAdapter)
        {
            if (contentDomain == null || pAdapter == null || string.IsNullOrEmpty(contentDomain))
            {
                // ContentDomain,ContentAdapter are mandatory
                return;
            }

            // Dictionary.Add throws ArgumentException if the domain is already registered, so call
            // unRegisterAdapter first to replace an adapter.
            m_adapters.Add(contentDomain, pAdapter);
        }

        public void unRegisterAdapter(string contentDomain)
        {
            if (m_adapters.ContainsKey(contentDomain))
            {
                m_adapters.Remove(contentDomain);
            }
        }

        public PnP3dContentAdapter findAdapterByContentDomain(string contentDomain)
        {
            // An unregistered domain yields null, and a null domain makes ContainsKey throw
            // ArgumentNullException.
            if (!m_adapters.ContainsKey(contentDomain))
            {
                return null;
            }

            return m_adapters[contentDomain];
        }

        //static methods
        public static PnP3dContentManager getContentManager()
        {
            // Creates the single manager lazily, so the two built-in adapters are registered on
            // first use.
            if (s_pConManager == null)
            {
                s_pConManager = new PnP3dContentManager();
            }

            return s_pConManager;
        }
        #endregion
    }
}
