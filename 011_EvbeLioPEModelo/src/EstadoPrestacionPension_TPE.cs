/*
 * Holds a single integer estado code for a prestacion pension.
 */
namespace EvbeLio.PE.Modelo
{
    public class EstadoPrestacionPension_TPE
    {
        public int CODESTADOPRESTACIONPENSION { get; set; }
    }
}
