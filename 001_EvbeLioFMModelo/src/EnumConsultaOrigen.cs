namespace EvbeLio.FM.Modelo
{
    /// <summary>
    /// Numbered from 1, so an unset value of 0 names no origin.
    /// </summary>
    public enum EnumConsultaOrigen
    {
        Galbedex = 1,
        Secretarias =2,
        /// <summary>
        /// Informacion del docente, certificaciones, deudas, procesos activos.
        /// </summary>
        General =3 ,
        /// <summary>
        /// Informado externo pensionados
        /// </summary>
        Pensionados=4
    }
}
