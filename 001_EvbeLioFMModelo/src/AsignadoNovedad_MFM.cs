/*
 * Holds keys, TIPONOVEDAD, NOVEDAD and TIPOVALOR strings, a required VALOR, a FECHA and a USUARIO;
 * nothing here decides how TIPOVALOR affects VALOR.
 */
using System;

namespace EvbeLio.FM.Modelo
{
    public class AsignadoNovedad_MFM
    {
        public decimal CODASIGNADONOVEDAD { get; set; }
        public decimal CODENTIDAD { get; set; }
        public decimal CODASIGNADO { get; set; }
        public string TIPONOVEDAD { get; set; }
        public string NOVEDAD { get; set; }
        public string TIPOVALOR { get; set; }
        public decimal VALOR { get; set; }
        public DateTime FECHA { get; set; }
        public string USUARIO { get; set; }
    }
}
