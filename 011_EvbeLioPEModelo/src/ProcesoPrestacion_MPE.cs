/*
 * Row for one process step of a prestacion economica. It holds the step, step-state and
 * prestacion-state codes and the creating user and date, plus a modification user and date that
 * may be null.
 */
using System;

namespace EvbeLio.PE.Modelo
{
    public class ProcesoPrestacion_MPE
    {
        public decimal CODPROCESOPRESTACION { get; set; }
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public decimal CODPROCESOPASO { get; set; }
        public decimal CODESTADOPASO { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
        public DateTime? FECHAMODIFICACION { get; set; }
        public string USUARIOMODIFICACION { get; set; }
        public  decimal CODESTADOPRESTACION { get; set; }

    }
}
