namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Tipos de trámite de primer nivel (CODTIPOTRAMITE de TIPOTRAMITE_TTL sin padre). Ningún archivo muestra cuál es cuál:
    /// supuestos los siete de la lista por defecto de TipoTramitePadreCargaDocumentos (031 AusenciaBD: 1,6,11,14,25,29,35)
    /// en el orden en que TramiteELController los trata, y Cesantias el siguiente libre.
    /// </summary>
    public enum EnumTipoTramitePadre : byte
    {
        Incapacidad = 1,
        LicenciaNoRemunerada = 6,
        LicenciaRemunerada = 11,
        Permiso = 14,
        Vacaciones = 25,
        CambioDatosPersonales = 29,
        GrupoFamiliar = 35,
        Cesantias = 36
    }
}
