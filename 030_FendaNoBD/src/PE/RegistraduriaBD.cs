/*
 * Reads document numbers linked to benefit records and writes a status code back onto those
 * records. Each Obtener method filters by benefit codes given as strings and by document type code
 * 1, and returns ActualizarConsultaPrestacion items. The representative variants return the
 * representative's number for beneficiaries under 18 and keep the minor's number in a separate
 * field. The update methods take items that carry CodEstadoDocumento. On each matching row they
 * set CONSULTA_RNEC to "S", the status code and the current time, all inside one transaction per
 * call.
 */
using FendaNo.BD.Contexto;
using FendaNo.Modelo.PE;
using Dapper;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.BD.PE
{
    public partial class RegistraduriaBD : BaseBD
    {
        /// <summary>
        /// All queries and updates here go through this single context read from the motor.
        /// </summary>
        private readonly PEContexto _contexto;

        public RegistraduriaBD(Motor motor) : base(motor)
        {
            _contexto = motor.PEContexto;
        }

        /// <summary>
        /// Reads benefit codes and document numbers from PrestacionInformacion_MPE, whose code
        /// column is CODPRESTACIONECONOMICA; the other methods use PrestacionInfo_MPE and its
        /// CODPRESTACION column.
        /// </summary>
        public List<ActualizarConsultaPrestacion> ObtenerCedulasPrestacionCesantias(string[] prestaciones)
        {
            // A null array throws; an empty array matches no code and yields an empty list.
            if (prestaciones == null) throw new ArgumentNullException(nameof(prestaciones));

            // Codes are compared through their text form, so each entry must be written exactly as
            // the code converts to string; only rows with document type code 1 are kept.
            var query = from x in _contexto.PrestacionInformacion_MPE
                        where prestaciones.Contains(x.CODPRESTACIONECONOMICA.ToString()) && x.CODTIPODOCUMENTO == 1
                        select new
                        {
                            x.CODPRESTACIONECONOMICA,
                            x.NUMDOCUMENTO
                        };

            // The first ToList fetches just the two columns; the result objects are then built in
            // memory.
            List<ActualizarConsultaPrestacion> data = query
                .ToList()
                .Select(x => new ActualizarConsultaPrestacion() { CodPrestacion = x.CODPRESTACIONECONOMICA, NumeroDocumento = x.NUMDOCUMENTO }).ToList();

            return data;
        }

        /// <summary>
        /// Same lookup as ObtenerCedulasPrestacionCesantias, but on PrestacionInfo_MPE and matched
        /// by CODPRESTACION.
        /// </summary>
        public List<ActualizarConsultaPrestacion> ObtenerCedulasPrestacion(string[] prestaciones)
        {
            if (prestaciones == null) throw new ArgumentNullException(nameof(prestaciones));

            var query = from x in _contexto.PrestacionInfo_MPE
                        where prestaciones.Contains(x.CODPRESTACION.ToString()) && x.CODTIPODOCUMENTO == 1
                        select new
                        {
                            x.CODPRESTACION,
                            x.NUMDOCUMENTO
                        };

            List<ActualizarConsultaPrestacion> data = query
                .ToList()
                .Select(x => new ActualizarConsultaPrestacion() { CodPrestacion = x.CODPRESTACION, NumeroDocumento = x.NUMDOCUMENTO }).ToList();

            return data;
        }

        public List<ActualizarConsultaPrestacion> ObtenerCedulasPensionBeneficiarios(string[] prestaciones)
        {
            if (prestaciones == null) throw new ArgumentNullException(nameof(prestaciones));

            // The inner join yields one item per beneficiary, so a benefit with three
            // beneficiaries gives three items and one with none gives nothing; the document type
            // filter applies to the beneficiary row, not to the benefit.
            var query = _contexto.PrestacionInfo_MPE.Join(
                    _contexto.PensionBeneficiario_MPE,
                    p => p.CODPRESTACION,
                    b => b.CODPRESTACION,
                    (p, b) => new { p, b })
                .Where(x => prestaciones.Contains(x.p.CODPRESTACION.ToString())
                    && x.b.CODTIPODOCUMENTO == 1)
                .Select(x => new ActualizarConsultaPrestacion
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    NumeroDocumento = x.b.NUMDOCUMENTO
                });

            return query.ToList();
        }

        public List<ActualizarConsultaPrestacion> ObtenerCedulasPensionRepresentantes(string[] prestaciones)
        {
            if (prestaciones == null) throw new ArgumentNullException(nameof(prestaciones));

            // Keeps only beneficiaries under 18 that have a representative document of type code
            // 1. NumeroDocumento holds the representative's number and NumeroDocumentoBeneficiario
            // the minor's: minor 1001 with representative 2002 gives NumeroDocumento 2002 and
            // NumeroDocumentoBeneficiario 1001. ActualizarConsultaBeneficiario relies on the
            // latter to find the row.
            var query = _contexto.PrestacionInfo_MPE.Join(
                    _contexto.PensionBeneficiario_MPE,
                    p => p.CODPRESTACION,
                    b => b.CODPRESTACION,
                    (p, b) => new { p, b })
                .Where(x => prestaciones.Contains(x.p.CODPRESTACION.ToString())
                    && x.b.EDAD < 18
                    && x.b.RPTENUMDOCUMENTO != null
                    && x.b.RPTECODTIPODOCUMENTO == 1)
                .Select(x => new ActualizarConsultaPrestacion
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    NumeroDocumento = x.b.RPTENUMDOCUMENTO,
                    NumeroDocumentoBeneficiario = x.b.NUMDOCUMENTO,
                    EsRepresentante = true
                });

            return query.ToList();
        }

        /// <summary>
        /// Same join and filter as ObtenerCedulasPensionBeneficiarios, against
        /// AuxilioBeneficiario_MPE.
        /// </summary>
        public List<ActualizarConsultaPrestacion> ObtenerCedulasAuxiliosBeneficiarios(string[] prestaciones)
        {
            if (prestaciones == null) throw new ArgumentNullException(nameof(prestaciones));

            var query = _contexto.PrestacionInfo_MPE.Join(
                    _contexto.AuxilioBeneficiario_MPE,
                    p => p.CODPRESTACION,
                    b => b.CODPRESTACION,
                    (p, b) => new { p, b })
                .Where(x => prestaciones.Contains(x.p.CODPRESTACION.ToString())
                    && x.b.CODTIPODOCUMENTO == 1)
                .Select(x => new ActualizarConsultaPrestacion
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    NumeroDocumento = x.b.NUMDOCUMENTO
                });

            return query.ToList();
        }

        /// <summary>
        /// Same representative rule as ObtenerCedulasPensionRepresentantes, against
        /// AuxilioBeneficiario_MPE.
        /// </summary>
        public List<ActualizarConsultaPrestacion> ObtenerCedulasAuxiliosRepresentates(string[] prestaciones)
        {
            if (prestaciones == null) throw new ArgumentNullException(nameof(prestaciones));

            var query = _contexto.PrestacionInfo_MPE.Join(
                    _contexto.AuxilioBeneficiario_MPE,
                    p => p.CODPRESTACION,
                    b => b.CODPRESTACION,
                    (p, b) => new { p, b })
                .Where(x => prestaciones.Contains(x.p.CODPRESTACION.ToString())
                    && x.b.EDAD < 18
                    && x.b.RPTENUMDOCUMENTO != null
                    && x.b.RPTECODTIPODOCUMENTO == 1)
                .Select(x => new ActualizarConsultaPrestacion
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    NumeroDocumento = x.b.RPTENUMDOCUMENTO,
                    NumeroDocumentoBeneficiario = x.b.NUMDOCUMENTO,
                    EsRepresentante = true
                });

            return query.ToList();
        }

        /// <summary>
        /// Same join and filter as the pension beneficiary query, against
        /// PrestacionOTBeneficiario_MPE.
        /// </summary>
        public List<ActualizarConsultaPrestacion> ObtenerCedulasOTBeneficiarios(string[] prestaciones)
        {
            if (prestaciones == null) throw new ArgumentNullException(nameof(prestaciones));

            var query = _contexto.PrestacionInfo_MPE.Join(
                    _contexto.PrestacionOTBeneficiario_MPE,
                    p => p.CODPRESTACION,
                    b => b.CODPRESTACION,
                    (p, b) => new { p, b })
                .Where(x => prestaciones.Contains(x.p.CODPRESTACION.ToString())
                    && x.b.CODTIPODOCUMENTO == 1)
                .Select(x => new ActualizarConsultaPrestacion
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    NumeroDocumento = x.b.NUMDOCUMENTO
                });

            return query.ToList();
        }

        /// <summary>
        /// Same representative rule as the pension query, against PrestacionOTBeneficiario_MPE.
        /// </summary>
        public List<ActualizarConsultaPrestacion> ObtenerCedulasOTRepresentantes(string[] prestaciones)
        {
            if (prestaciones == null) throw new ArgumentNullException(nameof(prestaciones));

            var query = _contexto.PrestacionInfo_MPE.Join(
                    _contexto.PrestacionOTBeneficiario_MPE,
                    p => p.CODPRESTACION,
                    b => b.CODPRESTACION,
                    (p, b) => new { p, b })
                .Where(x => prestaciones.Contains(x.p.CODPRESTACION.ToString())
                    && x.b.EDAD < 18
                    && x.b.RPTENUMDOCUMENTO != null
                    && x.b.RPTECODTIPODOCUMENTO == 1)
                .Select(x => new ActualizarConsultaPrestacion
                {
                    CodPrestacion = x.p.CODPRESTACION,
                    NumeroDocumento = x.b.RPTENUMDOCUMENTO,
                    NumeroDocumentoBeneficiario = x.b.NUMDOCUMENTO,
                    EsRepresentante = true
                });

            return query.ToList();
        }

        public void ActualizarConsultaCesantias(List<ActualizarConsultaPrestacion> consultas)
        {
            // The fallback status comes from configuration key RNEC_COD_NOVIGENTE and defaults to
            // "100"; a non-numeric setting makes decimal.Parse throw before any transaction
            // starts.
            decimal estadoNoVigente = decimal.Parse(MotorExtension.LeerConfiguracion2(Motor, "RNEC_COD_NOVIGENTE", "100"));

            // Every item is saved inside this one transaction, so leaving the block through an
            // exception disposes it without Commit and discards the changes of the whole batch.
            using (IDbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                foreach (ActualizarConsultaPrestacion consulta in consultas)
                {
                    // Each CodPrestacion must have a row here; otherwise prestacion is null, the
                    // next line throws and the batch ends. If several rows share the code, only
                    // the first one is updated.
                    PrestacionInformacion_MPE prestacion = _contexto.PrestacionInformacion_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == consulta.CodPrestacion);
                    prestacion.CONSULTA_RNEC = "S";
                    // The literal text "null" selects the configured fallback, which is 100 with
                    // the default setting. Any other value must parse as a decimal: "3" stores 3,
                    // and an actual null reference throws.
                    prestacion.CODESTADODOC_RNEC = consulta.CodEstadoDocumento == "null" ? estadoNoVigente : decimal.Parse(consulta.CodEstadoDocumento);
                    // Local time from DateTime.Now, not UTC.
                    prestacion.FECHA_RNEC = DateTime.Now;
                    // Update marks every column of the row as modified, not just the three set
                    // above.
                    _contexto.PrestacionInformacion_MPE.Update(prestacion);
                    // Saving per item sends its SQL right away, but it all stays uncommitted until
                    // the Commit below.
                    _contexto.SaveChanges();
                }
                transaccion.Commit();
            }
        }

        /// <summary>
        /// Same steps as ActualizarConsultaCesantias, applied to PrestacionInfo_MPE rows found by
        /// CODPRESTACION.
        /// </summary>
        public void ActualizarConsultaPrestacion(List<ActualizarConsultaPrestacion> consultas)
        {
            decimal estadoNoVigente = decimal.Parse(MotorExtension.LeerConfiguracion2(Motor, "RNEC_COD_NOVIGENTE", "100"));

            using (IDbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                foreach (ActualizarConsultaPrestacion consulta in consultas)
                {
                    PrestacionInfo_MPE prestacion = _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == consulta.CodPrestacion);
                    prestacion.CONSULTA_RNEC = "S";
                    prestacion.CODESTADODOC_RNEC = consulta.CodEstadoDocumento == "null" ? estadoNoVigente : decimal.Parse(consulta.CodEstadoDocumento);
                    prestacion.FECHA_RNEC = DateTime.Now;
                    _contexto.PrestacionInfo_MPE.Update(prestacion);
                    _contexto.SaveChanges();
                }
                transaccion.Commit();
            }
        }

        public void ActualizarBeneficiarioSeleccion(List<ActualizarConsultaPrestacion> cedulasBeneficiarios, EnumTipoPrestacionConsulta tipoPrestacion)
        {
            // Picks the beneficiary table by benefit type; a value outside these three cases
            // matches no branch and nothing is written.
            switch (tipoPrestacion)
            {
                case EnumTipoPrestacionConsulta.Pension:
                    ActualizarConsultaBeneficiario(cedulasBeneficiarios, _contexto.PensionBeneficiario_MPE);
                    break;
                case EnumTipoPrestacionConsulta.Auxilio:
                    ActualizarConsultaBeneficiario(cedulasBeneficiarios, _contexto.AuxilioBeneficiario_MPE);
                    break;
                case EnumTipoPrestacionConsulta.OtrosTramites:
                    ActualizarConsultaBeneficiario(cedulasBeneficiarios, _contexto.PrestacionOTBeneficiario_MPE);
                    break;
            }
        }

        /// <summary>
        /// Marca la consulta RNEC en la fila del beneficiario (pension, auxilio u otra prestacion), con la misma regla
        /// que ActualizarConsultaPrestacion. Un representante se ubica por el documento del beneficiario que representa.
        /// </summary>
        private void ActualizarConsultaBeneficiario<T>(List<ActualizarConsultaPrestacion> consultas, DbSet<T> beneficiarios) where T : class
        {
            // Read once per call, with the same "100" default and parse rule as the other update
            // methods.
            decimal estadoNoVigente = decimal.Parse(MotorExtension.LeerConfiguracion2(Motor, "RNEC_COD_NOVIGENTE", "100"));

            using (IDbContextTransaction transaccion = _contexto.Database.BeginTransaction())
            {
                foreach (ActualizarConsultaPrestacion consulta in consultas)
                {
                    // A representative item carries the representative's number in
                    // NumeroDocumento, so the row is found instead by the minor's number, which
                    // the beneficiary table stores in NUMDOCUMENTO.
                    string numeroDocumento = consulta.EsRepresentante ? consulta.NumeroDocumentoBeneficiario : consulta.NumeroDocumento;
                    // EF.Property lets this generic query name its columns as strings, so T must
                    // map CODPRESTACION as decimal and NUMDOCUMENTO as string. If no row matches,
                    // beneficiario is null and the Entry call below throws, rolling back the
                    // batch.
                    T beneficiario = beneficiarios.FirstOrDefault(x => EF.Property<decimal>(x, "CODPRESTACION") == consulta.CodPrestacion
                        && EF.Property<string>(x, "NUMDOCUMENTO") == numeroDocumento);
                    var entrada = _contexto.Entry(beneficiario);
                    // Changes go through the tracked entry, so at most these three properties are
                    // written, unlike the Update calls in the other methods.
                    entrada.Property("CONSULTA_RNEC").CurrentValue = "S";
                    // Same "null" rule as in ActualizarConsultaPrestacion.
                    entrada.Property("CODESTADODOC_RNEC").CurrentValue = consulta.CodEstadoDocumento == "null" ? estadoNoVigente : decimal.Parse(consulta.CodEstadoDocumento);
                    entrada.Property("FECHA_RNEC").CurrentValue = DateTime.Now;
                }
                // One SaveChanges after the loop writes every item at once; a failure here aborts
                // all of them before Commit.
                _contexto.SaveChanges();
                transaccion.Commit();
            }
        }
    }
}
