/*
 * Runs ten randomly delayed steps, each reporting "i=<step>" as progress text, then marks the
 * request Terminado and sets the Terminado flag.
 */
using System;
using EVROLIN.HG.BD;

namespace EVROLIN.HG.Proceso
{
    public class PeticionTMP:PeticionBase
    {
        public PeticionTMP(long CodPeticion, Motor Motor)
            : base(CodPeticion,Motor)
        {
        }   
        
        public override void Ejecutar()
        {
            base.Ejecutar();
            //Codigo Temporal
            for (int i = 1; i <= 10; i++)
            {
                // Waits 100 to 2999 ms, since Next excludes the upper bound; a new Random is
                // created each step.
                System.Threading.Thread.Sleep(new Random().Next(100, 3000));
                bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Proceso, "i=" + i.ToString());
            }
            bdPeticion.CambiarEstado(lCodPeticion, enumPeticionEstado.Terminado, "");
            Terminado = true;
        }
    }
}
