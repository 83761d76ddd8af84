using System;

namespace EvbeLio.PE.Modelo
{
    /// <summary>
    /// Registro de LIQUIDACIONFACTOR_TPE, con las columnas que leen y escriben las clases BD de prestaciones.
    /// </summary>
    public class LiquidacionFactor_MPE
    {
        public decimal CODPRESTACIONECONOMICA { get; set; }
        public DateTime FECHAINI { get; set; }
        public DateTime FECHAFIN { get; set; }
    }
}
