namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Tipos de permiso con los que se filtran los usuarios a los que se asigna una prestación. No file shows these
    /// codes: they are numbered from 1.
    /// </summary>
    public enum EnumTipoPermiso
    {
        Administracion = 1,
        Supervisor = 2,
        AdministracionCertificado = 3,
        SupervisorCertificado = 4,
        AdministracionDocumentos = 5,
        AdministracionGalbedex = 6,
    }
}
