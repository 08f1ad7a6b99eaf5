/*
 * Holds a sender's network address: the address string as given, a port, an external port and a
 * dotted IP string resolved from the address through DNS on first request. Constructors and
 * SerializeFrom mark the IP dirty, IP() resolves and caches it, and the comparison, validity and
 * dump methods read through that cache. Only address, port and external port are serialized, so
 * the IP is resolved again after reading.
 */
using System;

namespace GLib
{
    namespace Network
    {
        /// <summary>
        /// A class store the address information of net-senders
        /// </summary>
        [Serializable]
        public class GDsAddress
        {
            /// <summary>
            /// Marks an unset port; 0xFFFF still fits the 16-bit fields SerializeTo writes, so the
            /// marker survives a round trip.
            /// </summary>
            public const int GDS_INVALID_PORT		=	0xFFFF;
            /// <summary>
            /// Port stays 0 and the dirty flag false, so IP() returns the empty string without a
            /// lookup and IsAssigned is false.
            /// </summary>
            public GDsAddress() 
            {
                m_strAddr = string.Empty;
                m_sIP = string.Empty;
                m_iExtPort = GDS_INVALID_PORT;
            }
            
            public GDsAddress(GDsAddress rhs)
            {
                m_strAddr 	=	rhs.m_strAddr;
                m_sIP		=	rhs.m_sIP;
                // Copying the dirty flag keeps an already resolved copy from repeating the DNS
                // lookup.
                m_bIPDirty	=	rhs.m_bIPDirty;
                
                m_iExtPort	=	rhs.m_iExtPort;
                m_iPort		=	rhs.m_iPort;
            }
            
            public GDsAddress(string sIP, uint iPort)
            {
                m_strAddr	=	sIP;
                // The given string stands as the IP until IP() resolves it.
                m_sIP		=	sIP;
                m_iPort		=	iPort;
                m_iExtPort	=	GDS_INVALID_PORT;
                m_bIPDirty	=	true;
            }
            
            /// <summary>
            /// Returns the network address. (may be empty)
            /// </summary>
            public string Addr()
            {
                return m_strAddr;
            }
            
            /// <summary>
            /// Returns the numral representation of a IP.
            /// </summary>
            public string IP()
            {
                if ( m_bIPDirty && m_strAddr != "0.0.0.0")
                {
                    System.Net.IPAddress[] dnsIPs = System.Net.Dns.GetHostAddresses(m_strAddr);
                    if ( dnsIPs.Length > 0 ) m_sIP = dnsIPs[0].ToString();
                    
                    m_bIPDirty = false;
                }
                return m_sIP;
            }
            
            /// <summary>
            /// Returns the port address
            /// </summary>
            public uint Port()
            {
                return m_iPort;
            }
            
            /// <summary>
            /// Returns the external port address.
            /// </summary>
            public uint ExtPort()
            {
                return m_iExtPort;
            }
            
            /// <summary>
            /// Compare's two addresses to determine wheter or not they are equal.
            /// </summary>
            public bool IsEqual(GDsAddress rhs)
            {
                // Compares stored fields without resolving, so a host name and its dotted IP
                // differ here.
                if ( this.m_sIP != rhs.m_sIP ) return false;
                if ( this.m_strAddr != rhs.m_strAddr ) return false;
                if ( this.m_iPort != rhs.m_iPort ) return false;
                if ( this.m_iExtPort != rhs.m_iExtPort ) return false;
                return true;
            }
            
            /// <summary>
            /// are the two address identical?
            /// </summary>
            public bool IsIdentical(GDsAddress rhs, bool bChkExtPort)
            {
                if ( this.m_iPort != rhs.m_iPort ) return false;
                // Calls IP() on both sides, which may start DNS lookups.
                if ( this.IP() != rhs.IP() ) return false;
                if ( bChkExtPort && this.m_iExtPort != rhs.m_iExtPort ) return false;
                return true;
            }
            
            /// <summary>
            /// are the address have a meaning?
            /// </summary>
            public bool IsAssigned(bool bChkExtPort)
            {
                if ( this.m_strAddr.Length == 0 ) return false;
                if ( this.m_strAddr == string.Empty ) return false;
                if ( this.IP().Length == 0 ) return false;
                if ( this.IP() == string.Empty ) return false;
                if ( this.m_iPort == GDS_INVALID_PORT ) return false;
                if ( bChkExtPort && this.m_iExtPort == GDS_INVALID_PORT ) return false;
                return true;
            }
            
            public void SerializeTo(GUtStream pStream)
            {
                pStream.Write(m_strAddr, 0, false);
                // Ports go out as 16 bits; SerializeFrom must read the same three fields in this
                // order.
                pStream.Write(m_iPort, 16);
                pStream.Write(m_iExtPort, 16);
            }

            
            public void SerializeFrom(GUtStream pStream)
            {
                pStream.Read(ref m_strAddr, 0, false);
                pStream.Read(ref m_iPort, 16);
                pStream.Read(ref m_iExtPort, 16);
                // m_sIP is not read back, so it is resolved from the address on demand.
                m_bIPDirty = true;
            }
            
            /// <summary>
            /// Dump IP addresses
            /// </summary>
            public string Dump()
            {
                string sIP = "";
                sIP += m_strAddr;
                sIP += ":";
                if ( IP().Length == 0 ) sIP += "?.?.?.?";
                else if ( m_strAddr != IP() ) sIP += IP();
                sIP += ":";
                sIP += m_iPort;
                if ( m_iExtPort != GDS_INVALID_PORT )
                {
                    sIP += "#";
                    sIP += m_iExtPort;
                }
                return sIP;
            }
            
    
            /// <summary>
            /// Convert a IP string to a numeral number (such as 0xAABBCCDD)
            /// </summary>
            public static uint NumeralizeIP(string sIP)
            {
                int t1 = sIP.IndexOf(".", 0);
                int t2 = sIP.IndexOf(".",t1 + 1);
                int t3 = sIP.IndexOf(".",t2 + 1);
                
                if ( t1 < 0 || t2 < 0 || t3 < 0 ) return 0;
                if ( t3 == t2+1 ) return 0;
                if ( t2 == t1+1 ) return 0;
                
                uint iRet = 0;
                UInt32 A = System.Convert.ToUInt32(sIP.Substring(0,t1));
                UInt32 B = System.Convert.ToUInt32(sIP.Substring(t1+1,t2-t1-1));
                UInt32 C = System.Convert.ToUInt32(sIP.Substring(t2+1,t3-t2-1));
                UInt32 D = System.Convert.ToUInt32(sIP.Substring(t3+1,sIP.Length-t3-1));
                iRet = (A<<24) + (B<<16) + (C << 8) + D;
                return iRet;
            }
            
            
            
#region Member Variables

    	// Network Address
    	private string		m_strAddr;			
    	private uint		m_iPort;			
    	private uint		m_iExtPort;	
    	
    	// numeral representation of network address
    	private string		m_sIP;	 			
    	/// <summary>
    	/// Set when m_sIP may not match m_strAddr and must be resolved by IP().
    	/// </summary>
    	private bool m_bIPDirty;			
    	        
#endregion

        }

    }
}
