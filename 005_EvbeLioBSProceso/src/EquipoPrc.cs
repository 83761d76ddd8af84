/*
 * Gives team listing and deletion over one EquipoBD that is created in the constructor and
 * released in Dispose. Both operations use that shared instance.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;

namespace EvbeLio.BS.Proceso
{
    public class EquipoPrc : BasePrc
    {
        private EquipoBD bdEquipo;

        public EquipoPrc(Motor MotorBD) : base(MotorBD) { bdEquipo = new EquipoBD(MotorBD); }

        /// <summary>
        /// The field is disposed only when disposing is true, and it is set to null either way.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdEquipo.Dispose();
            }
            bdEquipo = null;
            base.Dispose(disposing);
        }

        public IDbCommand CargarGrid(string CodActividad, string CodActividadTipo, string CodEstado, string Equipo)
        {
            return bdEquipo.CargarGrid(CodActividad, CodActividadTipo, CodEstado, Equipo);
        }

        /// <summary>
        /// Deletes through EquipoBD.Borrar, with the activity code first and the team code second.
        /// </summary>
        public void Eliminar(decimal CodActividad, decimal CodEquipo)
        {
            bdEquipo.Borrar(CodActividad, CodEquipo);
        }
    }
}
