namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Objetos de seguridad de las pantallas de otros tramites (PE/PrestacionOtrosTramites): su nombre es el objeto
    /// que se pasa a Seguridad.Permiso. Numeros supuestos (solo se lee el nombre).
    /// </summary>
    public enum AppPEPermisos
    {
        ConsultarTO = 1,
        GestionarTO = 2
    }
}
