/*
 * Links an employee to a language and one skill in it, with a percentage and notes.
 */
namespace EvbeLio.PP.Modelo
{
    public class IdiomaEmpleado_MPP
    {
        public decimal CODEMPLEADO { get; set; }
        public decimal CODIDIOMA { get; set; }
        public decimal CODIDIOMADESTREZA { get; set; }
        public decimal PORCENTAJE { get; set; }
        public string OBS { get; set; }
    }
}
