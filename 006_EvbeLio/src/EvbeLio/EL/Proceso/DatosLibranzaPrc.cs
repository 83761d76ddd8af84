/*
 * Reads and updates an employee's libranza fields (email, mobile, enablement flag, authorization
 * date) through DatosLibranzaBD. Each call uses its own BD instance rather than the public
 * bdDatosLibranza built in the constructor.
 */
using EvbeLio.EL.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.EL.Proceso
{
    public class DatosLibranzaPrc : BasePrc
    {
        public DatosLibranzaBD bdDatosLibranza;
        public DatosLibranzaDs dsDatosLibranza;
        public DatosLibranzaPrc(Motor Motor) : base(Motor) { bdDatosLibranza = new DatosLibranzaBD(Motor); }
        
        public void Actualizar(string Email, string Movil, string HabilitadoParaLibranza, object FechaAutorizacionLibranza, decimal CodEmpleado)
        {
            using (var newDatosLibranzaBD = new DatosLibranzaBD(Motor))
            {
                newDatosLibranzaBD.Actualizar(Email, Movil, HabilitadoParaLibranza, FechaAutorizacionLibranza, CodEmpleado);
            }
        }
        public DatosLibranzaDs.DatosLibranzaDataTable Seleccionar(decimal CodEmpleado)
        {
            using (var newDatosLibranzaBD = new DatosLibranzaBD(Motor))
            {
                newDatosLibranzaBD.Seleccionar(CodEmpleado);
                // The BD object exposes the loaded table as dtDatosLibranza, and it is cast here;
                // the table is returned after the using block disposes its owner.
                return (DatosLibranzaDs.DatosLibranzaDataTable)newDatosLibranzaBD.dtDatosLibranza;
            }
        }
    }
}
