/*
 * A plain property bag for one reversal row, holding decimal codes and state, observation text,
 * user and module, and a reversal date that cannot be null.
 */
using System;

namespace EvbeLio.PP.BD.Contexto
{
    public class PrestacionReverso_MPE
    {
        public decimal CODREVERSO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public string OBSERVACION { get; set; }
        public decimal CODESTADOPRESTACIONPENSION { get; set; }
        public DateTime FECHAREVERSION { get; set; }
        public string USUARIOREVERSO { get; set; }
        public string MODULO { get; set; }
        public decimal ESTADOOBS { get; set; }
    }
}
