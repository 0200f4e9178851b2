/*
 * Checks that log rows reach the database. The Hosts fixture keeps every line its started
 * processes print, and each test waits for the line that shows its row, because ESBLoggerDBUtility
 * writes in the background.
 */
using System;
using System.Collections;
using BraveTix;
using GETNetPremium_Portal;
using Xunit;

namespace Tests
{
    [Collection("hosts")]
    public class LogTests
    {
        readonly Hosts hosts;

        public LogTests(Hosts hosts)
        {
            this.hosts = hosts;
            // Clearing the kept lines makes WaitFor match only rows written during this test.
            hosts.Forget();
        }

        [Fact]
        public void DalInsertsALogRowAndUpdatesItByTheIdItReturns()
        {
            DAL dal = new DAL();
            int id = dal.execute_sprc_with_return("sp_TPA_InsertServiceLog", new Hashtable { { "@RequestUri", "http://test/dal" }, { "@RequestMessage", "asked" } });
            // The id the insert returns is the key the update must use. The second wait needs that
            // id and the new response text on the same line.
            hosts.WaitFor("ServiceLog {\"Id\": " + id + ", \"RequestUri\": \"http://test/dal\"");

            dal.execute_sprc("SP_UpdateLogs", new Hashtable { { "@Id", id }, { "@ResMessage", "answered" } });
            hosts.WaitFor("ServiceLog {\"Id\": " + id + ", \"RequestUri\": \"http://test/dal\"", "\"ResMessage\": \"answered\"");
        }

        [Fact]
        public void EsbServiceLogsAreEachWrittenInTheBackground()
        {
            ESBLoggerDBUtility esb = new ESBLoggerDBUtility();
            for (int i = 0; i < 3; i++)
                esb.CallAsyncSaveWebServiceLog(new ESBLoggerDBUtility.ESBLoggerOBJ { uri = "http://test/esb/" + i, reqMsg = "asked", reqDT = DateTime.Now, resMsg = "answered", respDT = DateTime.Now });
            // All three writes are started before any wait, so they may finish in any order.
            for (int i = 0; i < 3; i++)
                hosts.WaitFor("ServiceLog_v1", "http://test/esb/" + i, "answered");
        }

        [Fact]
        public void EsbXRefMissingIsWrittenInTheBackground()
        {
            new ESBLoggerDBUtility().InsertCallAsyncxRefMissing(new ESBLoggerDBUtility.xREFMissingOBJ { tableName = "tblGender", keyName = "X", desc = "Unknown gender", category = "Gender" });
            hosts.WaitFor("xRef_MissingValues", "tblGender", "Unknown gender");
        }
    }
}
