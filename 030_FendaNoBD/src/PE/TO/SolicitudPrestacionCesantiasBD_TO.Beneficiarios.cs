using System.Collections.Generic;
using System.Linq;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class SolicitudPrestacionCesantiasBD_TO
    {
        /// <summary>
        /// Beneficiarios de educación de la prestación con su banco y tipo de cuenta, de la base de la entidad donde
        /// GuardarBeneficiarioEducacion los escribe (lógica de su homónima de EvbeLio.PE.BD.SolicitudPrestacionCesantiasBD).
        /// </summary>
        public List<BeneficiarioPrestacion_M_TO> CargarBeneficiariosEducacion(decimal codPrestacionEconomica, string cadenaConexion)
        {
            using PEParticularContexto _contexto = new PEParticularContexto(cadenaConexion, Motor.Settings);
            var lista = (from b in _contexto.BeneficiarioSolicitud_MPE
                         from ba in _contexto.Banco_MH.Where(x => x.CODBANCO == b.CODBANCO).DefaultIfEmpty()
                         from ct in _contexto.CuentaTipo_MPP.Where(x => x.CODCUENTATIPO == b.CODCUENTATIPO).DefaultIfEmpty()
                         where b.CODPRESTACIONECONOMICA == codPrestacionEconomica
                         select new { b, ba, ct }).ToList();

            return lista.Select(x => new BeneficiarioPrestacion_M_TO
            {
                BeneficiarioEducacion = x.b,
                Banco = x.ba,
                CuentaTipo = x.ct
            }).ToList();
        }
    }
}
