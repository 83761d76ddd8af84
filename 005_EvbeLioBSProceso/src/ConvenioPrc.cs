/*
 * Gives convenio listing and deletion access through ConvenioBD. It holds one ConvenioBD from the
 * constructor and releases it in Dispose, while CargarFiltro and Borrar each build their own
 * instance from Motor.
 */
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.BS.BD;

namespace EvbeLio.BS.Proceso
{
    public class ConvenioPrc : BasePrc
    {
        ConvenioBD bdConvenio;

        public ConvenioPrc(Motor MotorBD) : base(MotorBD) {
            bdConvenio = new ConvenioBD(MotorBD);
        }

        /// <summary>
        /// The field is disposed only on an explicit Dispose, but it is set to null on both paths
        /// before the base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bdConvenio.Dispose();
            }
            bdConvenio = null;
            base.Dispose(disposing);
        }

        public IDbCommand CargarFiltro(object CodConvenio, string CodInstitucion, string FechaIni, string FechaFin)
        {
            ConvenioBD bdConvenio = new ConvenioBD(Motor);
            return bdConvenio.CargarGrid(CodConvenio, CodInstitucion, FechaIni, FechaFin);
        }

        public void Borrar(string CodConvenio)
        {
            using( ConvenioBD bdConvenio = new ConvenioBD(Motor) )
            {
                bdConvenio.Borrar(CodConvenio);
            }
        }
    }
}
