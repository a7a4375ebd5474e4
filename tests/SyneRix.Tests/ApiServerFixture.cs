using System;
using System.IO;
using ApiServer;
using HttpService.Models;
using Xunit;

namespace SyneRix.Tests
{
    /// <summary>
    /// Starts the API server's replacement in-process on the address HttpConnection.xml names, once
    /// for every test class of the "ApiServer" collection (they run one after another).
    /// </summary>
    public class ApiServerFixture : IDisposable
    {
        public Server Server { get; } = new Server(Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location), "data.json"));

        public ApiServerFixture()
        {
            Server.Start();
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        /// <summary>
        /// The two known users of data.json: A is never made paid, B is for the tests that set
        /// billing state.
        /// </summary>
        public static Header A => new Header { sonySelectId = "SX1001" };
        public static Header B => new Header { sonySelectId = "SX1002" };
        public static Header Nobody => new Header();
    }

    [CollectionDefinition("ApiServer")]
    public class ApiServerCollection : ICollectionFixture<ApiServerFixture>
    {
    }
}
