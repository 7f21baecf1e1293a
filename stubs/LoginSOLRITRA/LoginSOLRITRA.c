/* Stand-in for the native SOLRITRA sign-in and licence service LoginSOLRITRA.dll (BLL/SystemUser.cs).
   Its licence can't be had here: the login always answers -4, the code's own
   "licence invalid or expired" answer, whatever it is given. The logoff answers 0. */
int LoginSOLRITRA(const char *ipServico, const char *contexto, const char *usuario, const char *senha,
                  const char *ipColetor, char *loja, char *vendedor, char *nomeBD, char *userBD,
                  char *senhaBD, char *chaveLogin)
{
    return -4;
}

int LogoffSOLRITRA(const char *ipServico, int numeroSessao)
{
    return 0;
}
