using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.FD.Proceso
{
    /// <summary>
    /// Gestion de una peticion de firma digital (tipo FD del EP, tabla FirmaDigitalGestionar_TFD). El modulo
    /// de firma digital no esta en el codigo entregado: solo estan los miembros que llama el EP, y la peticion
    /// termina en error con ese motivo.
    /// </summary>
    public class FirmaDigitalGestionarPrc : BasePrc
    {
        private string ParamXML;
        private long CodPeticion;

        public FirmaDigitalGestionarPrc(Motor MotorBD)
            : base(MotorBD)
        {
        }

        public void Inicializar(string ParamXML, long CodPeticion)
        {
            this.ParamXML = ParamXML;
            this.CodPeticion = CodPeticion;
        }

        public void GestionarPeticion()
        {
            using (PeticionBD bdPeticion = new PeticionBD(Motor))
            {
                bdPeticion.CambiarEstado(CodPeticion, enumPeticionEstado.Error, "La gestion de firma digital no esta disponible");
            }
        }
    }
}
