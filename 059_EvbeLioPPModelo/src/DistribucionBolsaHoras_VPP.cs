using System;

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
    }
}
