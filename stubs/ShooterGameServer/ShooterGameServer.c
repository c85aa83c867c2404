/*
 * Stands in for the game's dedicated server, ShooterGameServer.exe, which the
 * SteamCMD stand-in installs into <dir>/ShooterGame/Binaries/Win64/ and which
 * 004_ARKServerTool starts (Start_Click) and kills (Stop_Click). Native, so that
 * Process.GetProcessesByName("ShooterGameServer") finds it under Mono.
 *
 * Like the real server it writes its arguments to a log under
 * ShooterGame/Saved/Logs, creates ShooterGame/Saved/Config/WindowsServer/
 * GameUserSettings.ini on its first run, and runs until killed.
 */
#include <limits.h>
#include <stdio.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    char game[PATH_MAX], path[PATH_MAX + 64];
    ssize_t len = readlink("/proc/self/exe", game, sizeof game - 1);
    FILE *f;
    if (len <= 0)
        return 1;
    game[len] = 0;
    /* .../ShooterGame/Binaries/Win64/ShooterGameServer.exe -> .../ShooterGame */
    for (int i = 0; i < 3; i++)
        *strrchr(game, '/') = 0;

    snprintf(path, sizeof path, "%s/Saved", game);
    mkdir(path, 0777);
    snprintf(path, sizeof path, "%s/Saved/Logs", game);
    mkdir(path, 0777);
    snprintf(path, sizeof path, "%s/Saved/Logs/ShooterGame.log", game);
    f = fopen(path, "a");
    if (f) {
        fprintf(f, "Command line:");
        for (int i = 1; i < argc; i++)
            fprintf(f, " %s", argv[i]);
        fprintf(f, "\n");
        fclose(f);
    }

    snprintf(path, sizeof path, "%s/Saved/Config", game);
    mkdir(path, 0777);
    snprintf(path, sizeof path, "%s/Saved/Config/WindowsServer", game);
    mkdir(path, 0777);
    snprintf(path, sizeof path, "%s/Saved/Config/WindowsServer/GameUserSettings.ini", game);
    if (access(path, F_OK) != 0 && (f = fopen(path, "w"))) {
        fprintf(f, "[ServerSettings]\r\nServerPassword=\r\nServerAdminPassword=\r\n"
                   "DifficultyOffset=0.200000\r\n\r\n[SessionSettings]\r\nSessionName=\r\n"
                   "QueryPort=27015\r\n\r\n[/Script/Engine.GameSession]\r\nMaxPlayers=70\r\n");
        fclose(f);
    }
    printf("ShooterGameServer running, log in %s/Saved/Logs\n", game);
    fflush(stdout);
    for (;;)
        pause();
}
