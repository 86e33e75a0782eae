using UnityEngine;
using System.Net;

public class InternetChecker
{
    /// <summary>
    /// Blocks the calling thread until the DNS lookup returns or fails, so a call on the main
    /// thread can stall a frame.
    /// </summary>
    public bool IsOnline()
    {
        try
        {
            // Any resolve failure, including no network or a DNS error, lands in the catch and
            // reports offline.
            Dns.GetHostEntry("www.google.com"); //host name or url

            //If this line is reached, then you're connected  
            //Return some value to act on
            return true;
        }
        catch (System.Exception)
        {
            //If there was any issue, then consider it offline
            return false;
        }

    }
}
