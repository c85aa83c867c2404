/*
 * Exposes the single string constant "!" through a static class.
 */
using Discord.WebSocket;
using Microsoft.Extensions.Configuration;

namespace ServerManagerTool.DiscordBot
{
    public static class DiscordBot
    {
        /// <summary>
        /// Other assemblies copy const values at compile time, so changes need their rebuild.
        /// </summary>
        public const string PREFIX_DELIMITER = "!";
    }
}
