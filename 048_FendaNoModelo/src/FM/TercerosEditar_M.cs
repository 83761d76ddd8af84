/*
 * Holds nullable Terceros_MFM data and a Modo string. It also holds two PeticionArchivo_M uploads,
 * each paired with a Modificar flag that defaults to false.
 */
using FendaNo.Modelo.PE;

namespace FendaNo.Modelo.FM
{
    public class TercerosEditar_M
    {
        public Terceros_MFM? Terceros { get; set; }
        public string? Modo { get; set; }
        public decimal CodTercero { get; set; }

        public PeticionArchivo_M PeticionArchivoCertificacionBancaria { get; set; }
        public PeticionArchivo_M PeticionArchivoOrdenJudicial { get; set; }
        public bool ModificarCertificacionBancaria { get; set; }
        public bool ModificarOrdenJudicial { get; set; }
        /// <summary>
        /// Held apart from Terceros.NUMCUENTA; this class never compares the two.
        /// </summary>
        public string NumCuentaConfirmacion {  get; set; }
    }
}
