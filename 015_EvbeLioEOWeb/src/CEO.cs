namespace EvbeLio.EO.Web
{
    /// <summary>
    /// Constantes del modulo EO que lee DependenciaUC.
    /// </summary>
    public static class CEO
    {
        /// <summary>
        /// Codigos de Configuracion_TH. ModoDependencia es el 1232 que las otras pantallas EO leen por numero;
        /// los codigos de DUEDependenciaFuente y DUEMostrarInfo no estan en ningun archivo (supuestos).
        /// </summary>
        public enum Configuracion
        {
            ModoDependencia = 1232,
            DUEDependenciaFuente = 5013,
            DUEMostrarInfo = 5014
        }
    }
}
