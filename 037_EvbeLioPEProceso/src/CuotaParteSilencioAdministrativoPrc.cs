/*
 * Creates a PrestacionPensionPrc on the given motor, calls CuotaParteSilencioAdministrativo once,
 * and disposes the process when it finishes.
 */
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Proceso;

namespace EvbeLio.PE.Proceso
{
    public class CuotaParteSilencioAdministrativoPrc: IProcesoContinuo
    {
        private readonly Motor _motor;
        public CuotaParteSilencioAdministrativoPrc(Motor motor)
        {
            _motor = motor;
        }
        public void Ejecutar()
        {
            using (PrestacionPensionPrc prct = new PrestacionPensionPrc(_motor))
            {
                prct.CuotaParteSilencioAdministrativo();
            }
        }
    }
}
