// Program.cs names this namespace; the web UI itself is the separate program in 002_MelbeTix.
namespace SelvaLio.Engine.Server.WebUI
{
}
