/*
 * Base class for request jobs. It holds the request code, the Motor and a PeticionBD built from
 * it; Ejecutar only marks the request in process, and subclasses override it.
 */
using System;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    public class PeticionBase
    {
        protected long lCodPeticion;
        public Motor Motor;
        public PeticionBD bdPeticion;
        public Boolean Terminado = false;
        
        public PeticionBase(long CodPeticion,Motor MotorBD)
        {
            this.lCodPeticion = CodPeticion;
            this.Motor= MotorBD;
            bdPeticion = new PeticionBD(Motor);
        }

        public virtual void Ejecutar()
        {
            bdPeticion.CambiarEstado(this.lCodPeticion,enumPeticionEstado.Proceso,"Proceso iniciado");
        }
	}
}
