/*
 * Data-access methods for payroll reversal records, all working through the shared EF context.
 * ActualizarNominaPrestacion runs in one transaction and clears a reversal's review flag. For
 * module "NF" it also updates the linked benefit, closes its latest step-0 process row and appends
 * a new process row. GuardarDocReversoNom attaches a document row to a reversal, and Seleccionar
 * looks up a connection by code. New keys are taken as the current table maximum plus one.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using Microsoft.EntityFrameworkCore;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP;

namespace FendaNo.BD.PE
{
    public partial class PrestacionPensionBD : BaseBD
    {
        /// <summary>
        /// Returns the reversal's NUMVINCULACION, or 0 when no reversal has codReversoNomina;
        /// SaveChanges and Commit still run in that case. Only "NF" and "SE" change data, while any
        /// other module leaves the reversal untouched but still returns its number.
        /// </summary>
        public decimal ActualizarNominaPrestacion(decimal codReversoNomina, string modulo)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                var reversoNom = _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();
                if (reversoNom != null && modulo == "NF")
                {
                    reversoNom.ESTADOREVISION = 0;
                    var modelo = _contexto.PrestacionPension_MPE.Where(x => x.CODPRESTACION == reversoNom.CODPRESTACION).FirstOrDefault();
                    modelo.CODESTADOPRESTACIONPENSION = 20;
                    // Picks the newest process row (highest key) for the benefit whose step and
                    // state are both 0.
                    var detalleTerm = _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == reversoNom.CODPRESTACION && x.CODPROCESOPASOPENSION == 0 && x.CODESTADOPRESTACIONPENSION == 0).OrderByDescending(x => x.CODPROCESOPRESTACIONPENSION).FirstOrDefault();
                    detalleTerm.CODESTADOPASO = 2;
                    detalleTerm.FECHAMODIFICACION = DateTime.Now;
                    detalleTerm.USUARIOMODIFICACION = Motor.Usuario;

                    // The next key is the table maximum plus one, or 1 on an empty table; a
                    // maximum of 57 gives 58.
                    decimal codProceso = _contexto.ProcesoPrestacionPension_MPE.Any() ? _contexto.ProcesoPrestacionPension_MPE.Max(x => x.CODPROCESOPRESTACIONPENSION) + 1 : 1;
                    ProcesoPrestacionPension_MPE procesoPrestacion = new ProcesoPrestacionPension_MPE()
                    {
                        CODPROCESOPRESTACIONPENSION = codProceso,
                        CODPRESTACION = reversoNom.CODPRESTACION,
                        CODPROCESOPASOPENSION = 99,
                        CODESTADOPASO = 1,
                        FECHA = DateTime.Now,
                        CODESTADOPRESTACIONPENSION = 20,
                        USUARIO = Motor.Usuario,
                    };
                    _contexto.ProcesoPrestacionPension_MPE.Add(procesoPrestacion);
                }
                if (reversoNom != null && modulo == "SE")
                {
                    reversoNom.ESTADOREVISION = 0;
                }
                // A single SaveChanges writes all tracked edits and the new row before the commit,
                // so they are applied together.
                _contexto.SaveChanges();
                transaccion.Commit();
                return reversoNom != null ? reversoNom.NUMVINCULACION : 0;
            }
        }
        /// <summary>
        /// Returns null when no connection has that code.
        /// </summary>
        public Conexion_MH Seleccionar(string codConexion)
        {
            return _contexto.Conexion_MH.FirstOrDefault(x => x.CODCONEXION == codConexion);
        }
        public void GuardarDocReversoNom(decimal codReversoNomina, string nombre, string nombreOriginal, string ruta)
        {
            // Same maximum-plus-one key rule, starting at 1 when no document rows exist; this save
            // runs without an explicit transaction.
            decimal codDocReversoNom = 1;

            if (_contexto.ReversarNominaDoc_MPP.Any())
                codDocReversoNom = _contexto.ReversarNominaDoc_MPP.Max(x => x.CODREVERSONOMINADOC) + 1;

            ReversarNominaDoc_MPP modeloA = new ReversarNominaDoc_MPP()
            {
                CODREVERSONOMINADOC = codDocReversoNom,
                CODREVERSONOMINA = codReversoNomina,
                NOMBRE = nombre,
                NOMBREORIGINAL = nombreOriginal,
                RUTA = ruta,
            };
            _contexto.ReversarNominaDoc_MPP.Add(modeloA);
            _contexto.SaveChanges();
        }
    }
}
