/*
 * Per-table status row of a portability request: table name, state and its message, plus creation
 * and change dates that are never null.
 */
using System;

namespace EvbeLio.PP.Modelo
{
    public class PortabilidadEjecucionDet_MPP
    {
        public decimal CODPORTABILIDADSOLICITUD { get; set; }
        public string TABLA { get; set; }
        public string ESTADO { get; set; }
        public string ESTADOMENSAJE { get; set; }
        public DateTime FECHACREACION { get; set; }
        public DateTime FECHAMODIFICACION { get; set; }
    }
}
