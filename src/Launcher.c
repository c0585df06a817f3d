/* Mono launcher MaxTo: runs MaxTo.exe from beside it in an embedded Mono, so that the process is
   named MaxTo, as the single-copy check and --terminate expect, and not mono-sgen. */
#include <mono/jit/jit.h>
#include <mono/metadata/assembly.h>
#include <mono/metadata/mono-config.h>
#include <string.h>
#include <unistd.h>

int main(int argc, char **argv)
{
    char exe[4096];
    ssize_t length = readlink("/proc/self/exe", exe, sizeof exe - 5);
    strcpy(exe + length, ".exe");
    mono_config_parse(NULL);
    MonoDomain *domain = mono_jit_init(exe);
    argv[0] = exe;
    return mono_jit_exec(domain, mono_domain_assembly_open(domain, exe), argc, argv);
}
