/*
 * Holds a process code and name together with four string flags whose accepted values are set by
 * whoever fills them.
 */
namespace EvbeLio.CL.Modelo
{
    public class Proceso_MCL
    {
        public decimal CODPROCESO { get; set; }

        public string PROCESO { get; set; }

        public string REQUIEREFRECUENCIA { get; set; }

        public string REQUIEREFECHA { get; set; }

        public string REQUIERECONCEPTOGRUPO { get; set; }

        public string ESMANUAL { get; set; }
    }
}
