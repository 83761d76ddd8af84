/*
 * Records payroll reversals for pension benefits through the Entity Framework context. Each
 * operation loads rows by code, changes state codes on the benefit, its latest step row and a
 * reversal row, and appends new rows keyed by the table's highest key plus one, or 1 when the
 * table is empty. ReversarASustanciacion and ActualizarNominaPrestacion run inside an explicit
 * transaction, so the benefit, step and reversal changes commit together. DevolverNominaReverso
 * and GuardarDocReversoNom save with a single SaveChanges and no explicit transaction.
 */
using System;
using System.Linq;
using LinqKit;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using System.Data.Entity;
using System.Data;
using System.Data.Entity.Core.Objects;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.Comun;
using System.Xml.Serialization;
using FendaNo.Modelo.PE;
using ReversarNomina_MPP = EvbeLio.PE.Modelo.ReversarNomina_MPP;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionPensionBD : BaseBD
    {
        /// <summary>
        /// Sets the benefit's state code to 3, closes its latest step, adds a step row with step
        /// code 3, marks the referenced reversal with ESTADOREVISION 0, and adds a new reversal row
        /// with module "PP". That row copies the pensioner, link number and employee from the
        /// referenced reversal. Returns the referenced reversal's NUMVINCULACION.
        /// </summary>
        public decimal ReversarASustanciacion(decimal codPrestacion, decimal codReversoNomina, string observacion, decimal codEmpleado)
        {
            // Disposing the transaction without reaching Commit rolls it back, so an exception
            // anywhere below leaves the database unchanged.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                // Traer la prestacion
                var prestacion = _contexto.PrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
                prestacion.CODESTADOPRESTACIONPENSION = 3;

                // Traer el ultimo paso de la prestacion
                var ultimoPaso = _contexto.ProcesoPrestacionPension_MPE.Where(p => p.CODPRESTACION == codPrestacion && p.CODPROCESOPASOPENSION == 0 && p.CODESTADOPRESTACIONPENSION == 0).OrderByDescending(x => x.CODPROCESOPRESTACIONPENSION).FirstOrDefault();
                ultimoPaso.CODESTADOPASO = 2;
                ultimoPaso.FECHAMODIFICACION = DateTime.Now;
                ultimoPaso.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                // The key is the highest key over the whole table, not over this benefit's rows,
                // plus one. For example, if the highest key is 41, the new row gets 42. The Max
                // query reads the database, so the row added next is not counted.
                decimal codProcesoPrestacionPension = _contexto.ProcesoPrestacionPension_MPE.Any()? _contexto.ProcesoPrestacionPension_MPE.Max(x => x.CODPROCESOPRESTACIONPENSION) + 1 : 1;
                var newProcesoPrestacionPension = new ProcesoPrestacionPension_MPE()
                {
                    CODPROCESOPRESTACIONPENSION = codProcesoPrestacionPension,
                    CODPRESTACION = codPrestacion,
                    CODPROCESOPASOPENSION = 3,
                    CODESTADOPASO = 1,
                    FECHA = DateTime.Now,
                    CODESTADOPRESTACIONPENSION = 3,
                    USUARIO = Motor.Certificado.Usuario
                };
                _contexto.ProcesoPrestacionPension_MPE.Add(newProcesoPrestacionPension);

                // The new reversal key is computed before the referenced reversal is read. A
                // concurrent writer between this query and SaveChanges could obtain the same
                // value.
                decimal codRevNomina = 1;
                if (_contexto.ReversarNomina_MPP.Any())
                    codRevNomina = _contexto.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1;

                // The referenced reversal must exist, because its fields are copied into the new
                // row below.
                var reversoNomBD = _contexto.ReversarNomina_MPP.Where(r => r.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();
                reversoNomBD.ESTADOREVISION = 0;
                ReversarNomina_MPP infoReversoNomina = new ReversarNomina_MPP()
                {
                    CODREVERSONOMINA = codRevNomina,
                    CODPRESTACION = codPrestacion,
                    OBSERVACION = observacion,
                    CODIGOPENSIONADO = reversoNomBD.CODIGOPENSIONADO,
                    NUMVINCULACION = reversoNomBD.NUMVINCULACION,
                    FECHAREVERSION = DateTime.Now,
                    USUARIOREVERSO = Motor.Certificado.Usuario,
                    MODULO = "PP",
                    ESTADOREVISION = 1,
                    IDMM = "PPNPCP",
                    CODEMPLEADO = reversoNomBD.CODEMPLEADO
                };

                _contexto.ReversarNomina_MPP.Add(infoReversoNomina);

                _contexto.SaveChanges();
                transaccion.Commit();

                return reversoNomBD.NUMVINCULACION;
            }
        }

        /// <summary>
        /// Adds a new reversal row with module "NF", copying the benefit, pensioner, link number
        /// and employee from an existing reversal. Benefit and step rows are left as they are.
        /// Returns the new reversal key paired with the benefit code.
        /// </summary>
        public (decimal,decimal) DevolverNominaReverso(decimal codReversoNomina, string observacion)
        {
            try
            {

                // Traer la nomina a la que se le aplicara nuevamente el reverso
                var reversoNomBD = _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();

                decimal codRevNomina = 1;
                if (_contexto.ReversarNomina_MPP.Any())
                    codRevNomina = _contexto.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1;

                var reversarNominaMPP = new ReversarNomina_MPP()
                {
                    CODREVERSONOMINA = codRevNomina,
                    CODPRESTACION = reversoNomBD.CODPRESTACION,
                    OBSERVACION = observacion,
                    CODIGOPENSIONADO = reversoNomBD.CODIGOPENSIONADO,
                    NUMVINCULACION = reversoNomBD.NUMVINCULACION,
                    FECHAREVERSION = DateTime.Now,
                    USUARIOREVERSO = Motor.Certificado.Usuario,
                    MODULO = "NF",
                    ESTADOREVISION = 1,
                    IDMM = "PPNPCP",
                    CODEMPLEADO = reversoNomBD.CODEMPLEADO
                };

                _contexto.ReversarNomina_MPP.Add(reversarNominaMPP);

                _contexto.SaveChanges();
                return (codRevNomina, reversoNomBD.CODPRESTACION);
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as ApplicationException naming this method, with the
                // original exception kept as the inner exception. This includes a missing source
                // reversal, which surfaces as a NullReferenceException.
                throw new ApplicationException("Error al procesar el reverso nomina Metodo: DevolverNominaReverso", ex);
            }
        }

        /// <summary>
        /// Marks the reversal with ESTADOREVISION 0, sets its benefit's state code to 20, closes
        /// the benefit's latest step with state 2, and adds a step row with step code 99 and state
        /// 20. Returns the reversal's NUMVINCULACION.
        /// </summary>
        public decimal ActualizarNominaPrestacion(decimal codReversoNomina)
        {
            decimal numVinculacion;
            try
            {
                using (var transaccion = _contexto.Database.BeginTransaction())
                {
                    var reversoNom = _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();
                    // With no matching reversal nothing is changed, but the commit still runs
                    // and 0 is returned.
                    if (reversoNom != null)
                    {
                        reversoNom.ESTADOREVISION = 0;
                        // The benefit is looked up through the reversal's CODPRESTACION. A missing
                        // benefit throws here, and the exception is wrapped by the catch below.
                        var prestacion = _contexto.PrestacionPension_MPE.Where(x => x.CODPRESTACION == reversoNom.CODPRESTACION).FirstOrDefault();
                        prestacion.CODESTADOPRESTACIONPENSION = 20;

                        //Buscar el ultimo paso del proceso y actualizarlo
                        var ultimoPaso = _contexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == reversoNom.CODPRESTACION && x.CODPROCESOPASOPENSION == 0 && x.CODESTADOPRESTACIONPENSION == 0).OrderByDescending(x => x.CODPROCESOPRESTACIONPENSION).FirstOrDefault();
                        ultimoPaso.CODESTADOPASO = 2;
                        ultimoPaso.FECHAMODIFICACION = DateTime.Now;
                        ultimoPaso.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                        // Uses the same table-wide max-plus-one key rule as
                        // ReversarASustanciacion. An empty table yields 1.
                        decimal codProcesoPrestacionPension = _contexto.ProcesoPrestacionPension_MPE.Any() ? _contexto.ProcesoPrestacionPension_MPE.Max(x => x.CODPROCESOPRESTACIONPENSION) + 1 : 1;
                        var procesoPrestacionPension = new ProcesoPrestacionPension_MPE()
                        {
                            CODPROCESOPRESTACIONPENSION = codProcesoPrestacionPension,
                            CODPRESTACION = reversoNom.CODPRESTACION,
                            CODPROCESOPASOPENSION = 99,
                            CODESTADOPASO = 1,
                            FECHA = DateTime.Now,
                            CODESTADOPRESTACIONPENSION = 20,
                            USUARIO = Motor.Certificado.Usuario
                        };
                        _contexto.ProcesoPrestacionPension_MPE.Add(procesoPrestacionPension);
                    }

                    _contexto.SaveChanges();
                    transaccion.Commit();

                    // For example, reversal code 7 with NUMVINCULACION 1500 returns 1500, and an
                    // unknown code returns 0.
                    numVinculacion = reversoNom != null ? reversoNom.NUMVINCULACION : 0;
                }
            }
            catch (Exception ex)
            {
                throw new ApplicationException("Error al procesar el reverso nomina Metodo: ActualizarNominaPrestacion", ex);
            }

            return numVinculacion;
        }

        public ReversarNominaDoc_MPP ObtenerDocReversoNomina(decimal codReversoNomina)
        {
            // Returns the first document row for the reversal, or null when the reversal has none.
            return _contexto.ReversarNominaDoc_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();
        }

        public ReversarNomina_MPP ObtenerInfoRevesoNomina(decimal codReversoNomina)
        {
            // Returns null when no reversal has this code.
            return _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();
        }

        /// <summary>
        /// Stores file metadata (stored name, original name and path) for a reversal. The code does
        /// not check that codReversoNomina exists in the reversal table.
        /// </summary>
        public void GuardarDocReversoNom(decimal codReversoNomina, string nombre, string nombreOriginal, string ruta)
        {

            // If the highest document key is 9, the new document gets 10. An empty table gives 1.
            decimal codReversoNominaDoc = 1;
            if (_contexto.ReversarNominaDoc_MPP.Any())
                codReversoNominaDoc = _contexto.ReversarNominaDoc_MPP.Max(x => x.CODREVERSONOMINADOC) + 1;

            var docReversoNom = new ReversarNominaDoc_MPP()
            {
                CODREVERSONOMINADOC = codReversoNominaDoc,
                CODREVERSONOMINA = codReversoNomina,
                NOMBRE = nombre,
                NOMBREORIGINAL = nombreOriginal,
                RUTA = ruta
            };

            _contexto.ReversarNominaDoc_MPP.Add(docReversoNom);
            _contexto.SaveChanges();
        }
    }
}
