using System;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Pensionado que debe cambiar su documento por edad, con la suspensión sugerida
    /// (PensionadoPrc.CargarDocumentoEdadCumplidaLista).
    /// </summary>
    public class DocumentoEdadCumplida_M
    {
        public Pensionado_MPP Pensionado { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public decimal? SituacionSugerida { get; set; }
        public decimal? NovedadSugerida { get; set; }
        public DateTime? FechaSugerida { get; set; }
        public string Email { get; set; }
        public string EmailPersonal { get; set; }
    }
}
