/*
 * Keeps one DefinirEquipoBD, created in the constructor, that CargarGrid reuses and Dispose
 * releases. Eliminar works through a separate DefinirEquipoBD it creates itself. CargarGrid
 * returns an IDbCommand for CodActividad rather than loaded rows.
 */
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;
using EVROLIN.HG.Proceso;

namespace EvbeLio.BS.Proceso
{
    public class DefinirEquipoPrc : BasePrc
    {

        private DefinirEquipoBD bdDefinirEquipo;

        public DefinirEquipoPrc(Motor MotorBD) : base(MotorBD)
        {
            bdDefinirEquipo = new DefinirEquipoBD(MotorBD);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdDefinirEquipo.Dispose();
            }
            bdDefinirEquipo = null;
            base.Dispose(disposing);
        }

        public System.Data.IDbCommand CargarGrid(string CodActividad)
        {
            return bdDefinirEquipo.CargarGrid(CodActividad);
        }

        public void Eliminar(decimal CodActividad, decimal CodDefinirEquipo)
        {
            DefinirEquipoBD bdDefinirEquipo = new DefinirEquipoBD(Motor);
            bdDefinirEquipo.Borrar(CodActividad, CodDefinirEquipo);
        }
    }
}
