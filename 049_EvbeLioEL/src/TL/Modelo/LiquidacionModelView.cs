namespace EvbeLio.TL.Modelo
{
    /// <summary>
    /// Cesantías acumuladas del empleado que muestra la solicitud de cesantías parciales o finales (Tramite/Cesantias).
    /// </summary>
    public class LiquidacionModelView
    {
        public decimal CodEmpleado { get; set; }
        public decimal ValorCesantias { get; set; }
    }
}
