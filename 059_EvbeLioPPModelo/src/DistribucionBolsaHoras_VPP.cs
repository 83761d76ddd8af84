using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace EvbeLio.PP.Modelo
{
    public class DistribucionBolsaHoras_VPP
    {
        public decimal CODDISTRIBUCIOBOLSAHORA { get; set; }
        public string CODDEPENDENCIA { get; set; }
        public DateTime FECHAINI { get; set; }
        public decimal CODSUBTIPOHORA { get; set; }
        public decimal CODTIPOHORA { get; set; }
        public decimal SALDO { get; set; }
        /// <summary>
        /// Datos que la vista no trae: ProgramacionHorasBD.SeleccionarListaDistribucion los llena
        /// desde el subtipo de hora y la distribución de la bolsa.
        /// </summary>
        [NotMapped]
        public string TIPOHORA { get; set; }
        [NotMapped]
        public string SUBTIPOHORA { get; set; }
        [NotMapped]
        public decimal CANTIDAD { get; set; }
    }
}
