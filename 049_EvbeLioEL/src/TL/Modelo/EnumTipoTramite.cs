namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Tipos de trámite de segundo nivel (CODTIPOTRAMITE de TIPOTRAMITE_TTL con padre) que TramiteELController distingue.
    /// Ningún archivo muestra sus códigos: supuestos, los siguientes libres tras los de EnumTipoTramitePadre.
    /// </summary>
    public enum EnumTipoTramite : byte
    {
        Incapacidad = 37,
        Accidente = 38,
        Prórroga = 39,
        Maternidad = 40,
        Paternidad = 41,
        CambioCuenta = 42,
        CambioBeneficiario = 43,
        ActualizacionBeneficiario = 44,
        ActualizacionGrupoFamiliar = 45,
        Vacaciones = 46,
        VacacionesProyectadas = 47,
        CesantiasParciales = 48,
        CesantiasFinales = 49
    }
}
