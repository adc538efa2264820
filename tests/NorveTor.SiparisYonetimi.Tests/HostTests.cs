/*
 * Runs the host entry point in process with string writers standing in for the console, so the
 * test can check the exit code and the printed JSON for a seeded region row.
 */
using System.IO;
using NorveTor.SiparisYonetimi.Host;
using Xunit;

namespace NorveTor.SiparisYonetimi.Tests
{
    public class HostTests
    {
        private static int Run(out string output, out string error, params string[] args)
        {
            // Program.Run writes into these in-memory writers, so both streams can be read back as
            // strings once the call returns.
            StringWriter o = new StringWriter(), e = new StringWriter();
            int code = Program.Run(args, o, e);
            output = o.ToString();
            error = e.ToString();
            return code;
        }

        [Fact]
        public void RunsAJobByNameAndPrintsItsResultAsJson()
        {
            TestDatabase.Execute("INSERT INTO po_db.bolgeler (bolge_adi, ls_firma_id) VALUES ('HOST BOLGE', 96)");
            Assert.Equal(0, Run(out string output, out _, "SiparisBL", "GetBolgeler"));
            Assert.Contains("\"BOLGE_ADI\": \"HOST BOLGE\"", output);
        }
    }
}
