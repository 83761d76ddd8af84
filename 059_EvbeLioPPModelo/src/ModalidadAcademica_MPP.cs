/*
 * Holds an academic modality, keyed by a text code, together with its assigned score.
 */
namespace EvbeLio.PP.Modelo
{
    public class ModalidadAcademica_MPP
    {
        public string CODMODALIDADACADEMICA { get; set; }
        public string MODALIDADACADEMICA { get; set; }
        public decimal PUNTAJEASIGNADO { get; set; }
    }
}
