/*
 * Records payroll reversals for a benefit (prestacion) and moves that benefit between process
 * states, all through the shared `_contexto`. Every new row's key is the table's current maximum
 * plus one. ReversarASustanciacionOT and ActualizarNominaPrestacion each do the same steps: close
 * the latest open step-0 process row, add a new process row, and update a reversal, all inside one
 * transaction. DevolverNominaReverso and GuardarDocReversoNom each insert one row with a plain
 * SaveChanges. ObtenerDocReversoNomina reads back a document row that GuardarDocReversoNom stores.
 */
using EVROLIN.HG.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Linq;
using FendaNo.Modelo.PE;
using ReversarNomina_MPP = EvbeLio.PE.Modelo.ReversarNomina_MPP;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {
        /// <summary>
        /// Sets the benefit to state 3 and opens a step-3 process row. It sets ESTADOREVISION to 0
        /// on the given reversal and adds a new "PP" reversal row copied from it. Returns the
        /// NUMVINCULACION of the given reversal.
        /// </summary>
        public decimal ReversarASustanciacionOT(decimal codPrestacion, decimal codReversoNomina, string observacion, decimal codEmpleado)
        {
            // Everything is written by the single SaveChanges below. If anything throws before
            // Commit, the transaction is disposed uncommitted and none of these changes persist.
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                var prestacion = _contexto.PrestacionOTPen_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
                prestacion.CODESTADOPRESTACION = 3; //3 SUSTANCIAMIENTO

                // Among this benefit's process rows with step 0 and state 0, the highest
                // CODPROCESOPRESTACION is taken as the latest one.
                var proceso = _contexto.ProcesoPrestacionOT_MPE.Where(p => p.CODPRESTACION == codPrestacion && p.CODPROCESOPASO == 0 &&
                                                                        p.CODESTADOPRESTACION == 0).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                proceso.CODESTADOPASO = 2;
                proceso.FECHAMODIFICACION = DateTime.Now;
                proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                // Max reads only saved rows, so the row added below is not counted. For example, a
                // maximum of 41 gives 42, and an empty table gives 1.
                decimal CODPROCESOPRESTACION2 = _contexto.ProcesoPrestacionOT_MPE.Any() ? _contexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION) + 1 : 1;
                ProcesoPrestacionOT_MPE model = new ProcesoPrestacionOT_MPE
                {
                    CODPROCESOPRESTACION = CODPROCESOPRESTACION2,
                    CODPRESTACION = codPrestacion,
                    CODPROCESOPASO = 3,
                    CODESTADOPASO = 1,
                    FECHA = DateTime.Now,
                    CODESTADOPRESTACION = 3,
                    USUARIO = Motor.Certificado.Usuario
                };
                _contexto.ProcesoPrestacionOT_MPE.Add(model);

                // The same max-plus-one scheme is applied to the reversal table, independent of
                // the process table's key.
                decimal cod = 1;
                if (_contexto.ReversarNomina_MPP.Any())
                    cod = _contexto.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1;

                // This row supplies the pensioner, NUMVINCULACION and CODEMPLEADO copied into the
                // new reversal.
                var nomina = _contexto.ReversarNomina_MPP.Where(r => r.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();
                nomina.ESTADOREVISION = 0;

                // The new row gets ESTADOREVISION 1 while the source row was just set to 0, so the
                // flag of 1 moves to the newest reversal.
                ReversarNomina_MPP nomina2 = new ReversarNomina_MPP
                {
                    CODREVERSONOMINA = cod,
                    CODPRESTACION = codPrestacion,
                    OBSERVACION = observacion,
                    CODIGOPENSIONADO = nomina.CODIGOPENSIONADO,
                    NUMVINCULACION = nomina.NUMVINCULACION,
                    FECHAREVERSION = DateTime.Now,
                    USUARIOREVERSO = Motor.Certificado.Usuario,
                    MODULO = "PP",
                    ESTADOREVISION = 1,
                    IDMM = "PPNPCP",
                    CODEMPLEADO = nomina.CODEMPLEADO
                };
                _contexto.ReversarNomina_MPP.Add(nomina2);
                _contexto.SaveChanges();
                transaccion.Commit();

                return nomina.NUMVINCULACION;
            }
        }

        /// <summary>
        /// Returns the first document row linked to the reversal code, or null when none exists.
        /// </summary>
        public ReversarNominaDoc_MPP ObtenerDocReversoNomina(decimal codReversoNomina)
        {
            return _contexto.ReversarNominaDoc_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();
        }

        /// <summary>
        /// Copies an existing reversal into a new "NF" row with a new observation. It leaves the
        /// source row and the benefit unchanged. Returns the new reversal code together with the
        /// benefit code.
        /// </summary>
        public (decimal, decimal) DevolverNominaReverso (decimal codReversoNomina, string observacion)
        {
            var nomina = _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();

            decimal cod = 1;
            // Computed before Add, so the new code is one above the highest saved code.
            if (_contexto.ReversarNomina_MPP.Any())
                cod = _contexto.ReversarNomina_MPP.Max(x => x.CODREVERSONOMINA) + 1;
            ReversarNomina_MPP nomina2 = new ReversarNomina_MPP
            {
                CODREVERSONOMINA = cod,
                CODPRESTACION = nomina.CODPRESTACION,
                OBSERVACION = observacion,
                CODIGOPENSIONADO = nomina.CODIGOPENSIONADO,
                NUMVINCULACION = nomina.NUMVINCULACION,
                FECHAREVERSION = DateTime.Now,
                USUARIOREVERSO = Motor.Certificado.Usuario,
                MODULO = "NF",
                ESTADOREVISION = 1,
                IDMM = "PPNPCP",
                CODEMPLEADO = nomina.CODEMPLEADO
            };
            _contexto.ReversarNomina_MPP.Add(nomina2);
            _contexto.SaveChanges();

            return (cod, nomina.CODPRESTACION);
        }

        /// <summary>
        /// Using the benefit named by the reversal, sets the reversal's ESTADOREVISION to 0, sets
        /// the benefit to state 19, closes its latest open step-0 process row and opens a step-99
        /// row.
        /// </summary>
        public decimal ActualizarNominaPrestacion(decimal codReversoNomina)
        {
            using (var transaccion = _contexto.Database.BeginTransaction())
            {
                var reversoNom = _contexto.ReversarNomina_MPP.Where(x => x.CODREVERSONOMINA == codReversoNomina).FirstOrDefault();

                // When no reversal matches, no rows are changed or added here, but the save and
                // commit still run.
                if (reversoNom != null)
                {
                    reversoNom.ESTADOREVISION = 0;

                    var prestacion = _contexto.PrestacionOTPen_MPE.Where(x => x.CODPRESTACION == reversoNom.CODPRESTACION).FirstOrDefault();
                    prestacion.CODESTADOPRESTACION = new decimal(19);

                    var proceso = _contexto.ProcesoPrestacionOT_MPE.Where(p => p.CODPRESTACION == reversoNom.CODPRESTACION && p.CODPROCESOPASO == 0 &&
                                                                        p.CODESTADOPRESTACION == 0).OrderByDescending(x => x.CODPROCESOPRESTACION).FirstOrDefault();
                    proceso.CODESTADOPASO = 2;
                    proceso.FECHAMODIFICACION = DateTime.Now;
                    proceso.USUARIOMODIFICACION = Motor.Certificado.Usuario;

                    // The process key uses the same max-plus-one rule as in
                    // ReversarASustanciacionOT.
                    decimal CODPROCESOPRESTACION2 = _contexto.ProcesoPrestacionOT_MPE.Any() ? _contexto.ProcesoPrestacionOT_MPE.Max(x => x.CODPROCESOPRESTACION) + 1 : 1;
                    ProcesoPrestacionOT_MPE model = new ProcesoPrestacionOT_MPE
                    {
                        CODPROCESOPRESTACION = CODPROCESOPRESTACION2,
                        CODPRESTACION = reversoNom.CODPRESTACION,
                        CODPROCESOPASO = 99,
                        CODESTADOPASO = 1,
                        FECHA = DateTime.Now,
                        CODESTADOPRESTACION = new decimal(19),
                        USUARIO = Motor.Certificado.Usuario
                    };
                    _contexto.ProcesoPrestacionOT_MPE.Add(model);
                }

                _contexto.SaveChanges();
                transaccion.Commit();

                // Returns 0 when no reversal matched, otherwise that reversal's NUMVINCULACION.
                return reversoNom != null ? reversoNom.NUMVINCULACION : 0;
            }
        }

        /// <summary>
        /// Stores a file record for a reversal: the stored name, the original name and the path. It
        /// is the row ObtenerDocReversoNomina later returns.
        /// </summary>
        public void GuardarDocReversoNom(decimal codReversoNomina, string nombre, string nombreOriginal, string ruta)
        {
            decimal cod = 1;
            // The document key is max plus one over the document table only. For example, existing
            // keys 1 to 5 give 6.
            if (_contexto.ReversarNominaDoc_MPP.Any())
                cod = _contexto.ReversarNominaDoc_MPP.Max(x => x.CODREVERSONOMINADOC) + 1;
            ReversarNominaDoc_MPP nomina2 = new ReversarNominaDoc_MPP
            {
                CODREVERSONOMINADOC = cod,
                CODREVERSONOMINA = codReversoNomina,
                NOMBRE = nombre,
                NOMBREORIGINAL = nombreOriginal,
                RUTA = ruta
            };
            _contexto.ReversarNominaDoc_MPP.Add(nomina2);
            _contexto.SaveChanges();
        }
    }
}
