using System;

namespace EvbeLio.PP.Modelo
{
    /// <summary>
    /// Fila de COLSANITAS_TCL (PPContexto): la llave y los campos que ColsanitasBD lee.
    /// </summary>
    public class Colsanitas_MPP
    {
        public decimal NUMDOCUMENTO { get; set; }
        public decimal NUMDOCUMENTOTITULAR { get; set; }
        public DateTime PERIODOINICIAL { get; set; }
        public DateTime PERIODOFINAL { get; set; }
    }
}
