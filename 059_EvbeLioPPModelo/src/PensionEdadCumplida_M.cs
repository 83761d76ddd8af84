using System;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Pensionado que cumple la edad límite de su prestación (PensionadoPrc.CargarPensionEdadCumplidaLista).
    /// </summary>
    public class PensionEdadCumplida_M
    {
        public Pensionado_MPP Pensionado { get; set; }
        public DateTime FechaNacimiento { get; set; }
        public string Email { get; set; }
        public string EmailPersonal { get; set; }
    }
}
