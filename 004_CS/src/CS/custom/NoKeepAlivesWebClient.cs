/*
 * Turns off keep-alive and sets both the connect timeout and the read/write timeout to 10000 ms on
 * each HTTP request this WebClient creates; other request types pass through unchanged.
 */
using System;
using System.Net;

namespace CommonCS
{
    public class NoKeepAlivesWebClient : WebClient
    {    
        protected override WebRequest GetWebRequest(Uri address)    
        {        
            var r = base.GetWebRequest(address);        
            if (r is HttpWebRequest hr)        
            {            
                hr.KeepAlive = false;            
                hr.ReadWriteTimeout = 10000;        
                hr.Timeout = 10000;    
            }        
            return r;    
        }
    }
}
