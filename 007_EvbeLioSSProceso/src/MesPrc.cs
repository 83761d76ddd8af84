/*
 * Exposes the month catalogue as view models. The constructor creates a MesBD on the shared
 * engine, ObtenerMeses awaits all rows and maps CODMES and MES into MesModelView, and Dispose
 * releases the MesBD before the base cleanup.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.Proceso;
using EvbeLio.SS.BD;
using EvbeLio.SS.Modelo;

namespace EvbeLio.SS.Proceso
{
    public class MesPrc : BasePrc
    {
        private MesBD _mesDB;

        public MesPrc(EVROLIN.HG.BD.Motor motorBd) : base(motorBd)
        {
            _mesDB = new MesBD(motorBd);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _mesDB.Dispose();
            }

            _mesDB = null;

            base.Dispose(disposing);
        }

        public async Task<List<MesModelView>> ObtenerMeses()
        {
            var resultado = await _mesDB.ObtenerTodos();
            return resultado.Select(x => new MesModelView() { CodMes = x.CODMES, Mes = x.MES }).ToList();
        }
    }
}
