namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Pago de cesantias (PAGOCESANTIA_TCL) bajo el nombre que usan los llamadores de FendaNo.Modelo.PE;
    /// las columnas son las de PagoCesantia_MCL_TO.
    /// </summary>
    public class PagoCesantia_MCL : TO.PagoCesantia_MCL_TO
    {
        public string OBSERVACIONES { get; set; }
        public string USUARIOCREACION { get; set; }
        public System.DateTime? FECHACREACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public System.DateTime? FECHAMODIFICACION { get; set; }
    }

    /// <summary>
    /// Pago de cesantias externo (PAGOCESANTIAEXT_TCL); las columnas son las de PagoCesantiaExt_MCL_TO.
    /// </summary>
    public class PagoCesantiaExt_MCL : TO.PagoCesantiaExt_MCL_TO
    {
    }

    /// <summary>
    /// Paso de un acto de pension (PENSIONACTODET); las columnas son las de PensionActoDet_MPE_TO.
    /// </summary>
    public class PensionActoDet_MPE : TO.PensionActoDet_MPE_TO
    {
    }
}
