namespace EvbeLio.PP.Modelo
{
    /// <summary>Operación sobre el usuario LDAP (Inactivo = 3, el código que VinculacionUC pasa al retirar)</summary>
    public enum OpcionesUSRLDAP
    {
        Inactivo = 3
    }
}
