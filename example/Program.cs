using System;
using System.Threading;
using GETNetPremium_Portal;

namespace Example
{
    /// <summary>
    /// Usage: mono Example.exe POLICY PARTYCODE|dummy POLICY[,POLICY...]
    /// Prints the HR balance of POLICY, the renewal answers of the listed policies joined in
    /// their order, and the first renewal quote of POLICY.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            ESBLoggerDBUtility esb = new ESBLoggerDBUtility();
            Console.WriteLine("MakeCallHRAmount: " + esb.MakeCallHRAmount(args[0], args[1]));
            Console.WriteLine("GetCombiQuotes: " + esb.GetCombiQuotes(args[2]));
            Console.WriteLine("MakeCall: " + esb.MakeCall(args[0]));
            // The calls write their service logs in the background: give them time to land.
            Thread.Sleep(2000);
        }
    }
}
