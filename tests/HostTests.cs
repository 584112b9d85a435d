/*
 * Checks that the host started by the fixture answers an HTTP GET at its root.
 */
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Tests
{
    [Collection("host")]
    public class HostTests(HostFixture host)
    {
        [Fact]
        public async Task Root_answers_hello_world()
        {
            // Because the host binds port 0, the real address is read from the server. Single
            // expects exactly one bound address.
            var address = host.Host.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.Single();
            using var client = new HttpClient();
            Assert.Equal("Hello World!", await client.GetStringAsync(address + "/"));
        }
    }
}
