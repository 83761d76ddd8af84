/*
 * Maps one escalation-module row: a decimal code, the module name and its description.
 */
namespace FendaNo.Modelo.PE
{
    /// <summary>
    /// Tabla MODULOESCALAMIENTO_TH (PEContexto).
    /// </summary>
    public class ModuloEscalamiento_MTH
    {
        public decimal CODMODULOESC { get; set; }
        public string MODULO { get; set; }
        public string DESCRIPCION { get; set; }
    }
}
