using System;

namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Campos comunes de las tres solicitudes OT (cesantías, pensión, auxilio) que llena PrestacionOTPrc.MapearCamposOT.
    /// Los mismos miembros que EvbeLio.PE.Modelo.IPrestacionOT, aquí porque FendaNo.Modelo no ve tipos de EvbeLio.
    /// </summary>
    public interface IPrestacionOT
    {
        decimal CODPRESTACION { get; set; }
        decimal? CODPRESTACIONREF { get; set; }
        string NUMERORADICADOREF { get; set; }
        DateTime? FECHARADICADOREF { get; set; }
        string NUMEROACTOREF { get; set; }
        DateTime? FECHAACTOREF { get; set; }
        DateTime? FECHANOTIFICACIONREF { get; set; }
        decimal? CODMOTIVO { get; set; }
        string DESCRIPCION { get; set; }
        string NUMCUENTA { get; set; }
        decimal? CODBANCO { get; set; }
        string CODCUENTATIPO { get; set; }
        string EMAILALTERNO { get; set; }
    }
}
