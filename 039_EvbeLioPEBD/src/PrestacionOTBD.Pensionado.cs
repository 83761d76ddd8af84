using System;
using System.Data;
using System.Linq;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD
    {
        /// <summary>
        /// Valor de la variable del esquema vigente en la fecha (una fila sin esquema vale para todos); 0 si no hay.
        /// </summary>
        public decimal ObtenerValorVariableEsquema(string codVariable, DateTime fecha, decimal codEsquema)
        {
            return _contexto.VariableEsquema_MCL
                .Where(x => x.CODVARIABLE == codVariable && (!x.CODESQUEMA.HasValue || x.CODESQUEMA.Value == codEsquema)
                    && x.FECHAINI <= fecha && (!x.FECHAFIN.HasValue || x.FECHAFIN.Value >= fecha))
                .Select(x => (decimal?)x.VALOR).FirstOrDefault() ?? 0;
        }

        /// <summary>
        /// Porcentaje del descuento de salud del pensionado de la vinculación; null si no tiene.
        /// </summary>
        public decimal? ObtenerPorcentajeSaludPensionado(decimal numVinculacion)
        {
            return LeerDescuentoSaludPensionado("PORCENTAJE", numVinculacion);
        }

        /// <summary>
        /// Valor del descuento de salud del pensionado de la vinculación; null si no tiene.
        /// </summary>
        public decimal? ObtenerValorDescuentoSaludPensionado(decimal numVinculacion)
        {
            return LeerDescuentoSaludPensionado("VALOR", numVinculacion);
        }

        private decimal? LeerDescuentoSaludPensionado(string columna, decimal numVinculacion)
        {
            using (IDbCommand dcSel = Motor.CrearCommand())
            {
                dcSel.CommandText = "SELECT " + columna + " FROM DESCUENTOSALUDPENSIONADO_TPP WHERE NUMVINCULACION = " + Motor.CrearParam(dcSel, "NumVinculacion", numVinculacion);
                object valor = Motor.LeerEscalar(dcSel, null);
                return valor == null || valor == DBNull.Value ? (decimal?)null : Convert.ToDecimal(valor);
            }
        }

        /// <summary>
        /// Representante legal de la prestación OT del pensionado (el de la solicitud o, si no hay, el del pensionado de la vinculación).
        /// </summary>
        public DatosRepresentanteLegal SeleccionarDatosRepresentante(decimal codPrestacion)
        {
            decimal numVinculacion = _contexto.PrestacionOTPensionado_MPE.Where(x => x.CODPRESTACION == codPrestacion)
                .Select(x => (decimal?)x.NUMVINCULACION).FirstOrDefault() ?? 0;
            using (PrestacionPensionadoBD prestacionPensionadoBD = new PrestacionPensionadoBD(Motor))
                return prestacionPensionadoBD.CargarDatosRepresentanteLegal(numVinculacion, codPrestacion);
        }

        /// <summary>
        /// Fila base de la prestación OT del pensionado; null si no existe.
        /// </summary>
        public PrestacionOTPensionado_MPE SeleccionarPrestacionPensionadoBase(decimal codPrestacion)
        {
            return _contexto.PrestacionOTPensionado_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
        }

        /// <summary>
        /// Usuario activo de la SED con ese nombre, como AuxiliosBD.UsuariosSED; null si no hay.
        /// </summary>
        public EvbeLio.FM.Modelo.Usuario_MH SeleccionarUsuarioSED(string usuario)
        {
            return _contexto.Usuario_MH.FirstOrDefault(x => x.USUARIO == usuario && x.INACTIVO == "N");
        }
    }
}
