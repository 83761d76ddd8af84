/*
 * Writes log entries for actions on vinculación detail rows and looks up the minimum salary in
 * force on a date. A BDContextoNominaPensionado is created in the constructor and released in
 * Dispose. To add a log entry, the code takes the highest existing key from that context and adds
 * one. It then inserts the row with parameterized SQL on a separate Motor connection and records
 * the serialized row in the audit trail.
 */
using System;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

using EVROLIN.HG.BD;

using EvbeLio.PP.BD.Contexto;

using EvbeLio.PP.Modelo;

namespace EvbeLio.PP.BD
{
    public class ConfirmarBD : BaseBD
    {
        /// <summary>
        /// This instance owns the context: the constructor creates it and Dispose releases it.
        /// </summary>
        private BDContextoNominaPensionado _contexto;
        public ConfirmarBD(Motor motor) : base(motor)
        {
            _contexto = new BDContextoNominaPensionado(this.Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }
            // The reference is cleared even when disposing is false.
            _contexto = null;
            base.Dispose(disposing);
        }

        public decimal ObtenerSalarioMinimo(DateTime fechaCorte)
        {
            // Keeps SALMI rows whose start is on or before fechaCorte and whose end is empty or on
            // or after it. They are sorted by start date so the last one is the latest. For
            // example, if rows starting in January and July both cover the date, the July value is
            // returned. If none cover it, 0 is returned.
            var salmi = (from x in _contexto.VariableEsquema_MCL
                         where x.CODVARIABLE == "SALMI" && x.FECHAINI <= fechaCorte && (x.FECHAFIN == null || x.FECHAFIN >= fechaCorte)
                         orderby x.FECHAINI select x).ToList();
            return salmi.LastOrDefault()?.VALOR ?? 0;
        }

        public void InsertarVinDetLog(decimal numVinculacion, decimal vinculacionDet, EnumVinDetAccion vinDetAccion,
            string mensaje)
        {
            // Starting at 0 means an empty log gets key 1 after the pre-increment.
            decimal codVinDetLog = 0;

            // Max is only called when rows exist, since Max over an empty non-nullable sequence
            // throws.
            if (_contexto.VinDetLog_MPP.Any())
                codVinDetLog = _contexto.VinDetLog_MPP.Max(x => x.CODVINDETLOG);

            // The new key is the current maximum plus one, so a maximum of 41 gives 42.
            VinDetLog_MPP registro = new VinDetLog_MPP()
            {
                CODVINDETLOG = ++codVinDetLog,
                CODVINDETACCION = (decimal) vinDetAccion,
                NUMVINCULACION = numVinculacion,
                VINCULACIONDET = vinculacionDet,
                MENSAJE = mensaje,
                USUARIO = Motor.Certificado.Usuario,
                FECHA = DateTime.Now
            };

            using (IDbConnection conexion = Motor.CrearConnection())
            {
                using (IDbCommand comando = Motor.CrearCommand(conexion))
                {
                    // CrearParam's return value is interpolated where each value goes, so every
                    // value is bound through the command rather than written into the text.
                    comando.CommandText = $@"INSERT INTO VINDETLOG_TPP (CODVINDETLOG
                        , CODVINDETACCION, NUMVINCULACION, VINCULACIONDET
                        , MENSAJE, USUARIO, FECHA)
                        VALUES ({Motor.CrearParam(comando, "CODVINDETLOG", registro.CODVINDETLOG)}
                        , {Motor.CrearParam(comando, "CODVINDETACCION", registro.CODVINDETACCION)}
                        , {Motor.CrearParam(comando, "NUMVINCULACION", registro.NUMVINCULACION)}
                        , {Motor.CrearParam(comando, "VINCULACIONDET", registro.VINCULACIONDET)}
                        , {Motor.CrearParam(comando, "MENSAJE", registro.MENSAJE)}
                        , {Motor.CrearParam(comando, "USUARIO", registro.USUARIO)}
                        , {Motor.CrearParam(comando, "FECHA", registro.FECHA)})";

                    Motor.EjecutarNoQuery(comando);
                    // The audit entry is recorded only after the insert has run.
                    Motor.Auditoria.Pista("PP", "VinDetLog", "I", JsonConvert.SerializeObject(registro));
                }
            }
        }
    }
}
