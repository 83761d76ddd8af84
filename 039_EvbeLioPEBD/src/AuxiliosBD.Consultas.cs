/*
 * Read-only queries against the entity context `_contexto` for the assistance-and-subsidy benefits
 * data. Each method runs one LINQ query and materializes it with `ToList` or `FirstOrDefault`, so
 * the database is hit when the method is called and callers get in-memory objects. The queries
 * cover attached-document criteria per benefit, the recognized benefit joined with its pension
 * type, process steps and their per-benefit status, a beneficiary with its representative, and an
 * administrative-status list. The administrative-status list is built from employee linkage rows
 * plus one lookup per row. None of the methods write to the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using PrestacionReconocidaXAuxilio = EvbeLio.PE.Modelo.PrestacionReconocidaXAuxilio;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Clase base de comunicación con la base de datos de "Auxilios y Subsidios"
    /// </summary>
    public partial class AuxiliosBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Método para recuperar los documentos anexos aplicables de acuerdo a los criterios
        /// </summary>
        /// <param name="codPrestacion">Prestacion</param>
        /// <param name="codTipoDocumento">Documento</param>
        /// <param name="listadoCriterios">Listado de criterios</param>
        /// <returns>Listado de documentos anexos</returns>
        public List<PresDocAuxCriterio_MPE> SeleccionarDocAuxCriterio(Decimal codPrestacion, Decimal codTipoDocumento, 
                                                                     List<Decimal> listadoCriterios)
        {
            // All three conditions must hold together. `listadoCriterios.Contains` is translated
            // by Entity Framework into a set-membership test on `CODCRITERIODOCUMENTO`, so an
            // empty criteria list matches no rows and the result is an empty list.
            return _contexto.PresDocAuxCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion
                                                            && x.CODTIPODOCUMENTOPRE == codTipoDocumento
                                                            && listadoCriterios.Contains(x.CODCRITERIODOCUMENTO))
                                                            .ToList();
        }



        /// <summary>
        /// Método para recuperar los documentos anexos aplicables de acuerdo a la prestacion
        /// </summary>
        /// <param name="codPrestacion">Prestacion</param>
        /// <returns>Listado de documentos anexos</returns>
        public List<PresDocAuxCriterio_MPE> SeleccionarDocAuxCriterio(Decimal codPrestacion)
        {
            // This overload drops the document-type and criterion filters and returns every
            // criterion row recorded for the benefit.
            return _contexto.PresDocAuxCriterio_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }



        /// <summary>
        /// Método para cargar la Prestacion Reconocida
        /// </summary>
        public PrestacionReconocidaXAuxilio CargarPrestacionReconocida(Decimal codPrestacion)
        {
            // The inner join means a benefit whose `CODTIPOPENSION` has no `TipoPension_MPE` row
            // yields null, as does an unknown `codPrestacion`. There is no ordering, so if several
            // rows match, which one `FirstOrDefault` picks is not fixed.
            return (from pp in _contexto.PrestacionPension_MPE
                     join tp in _contexto.TipoPension_MPE on pp.CODTIPOPENSION equals tp.CODTIPOPENSION
                     where pp.CODPRESTACION == codPrestacion
                     select new PrestacionReconocidaXAuxilio
                     {
                         // The descriptive text of the pension type is returned, not its code.
                         TipoPrestacion = tp.TIPOPENSION,
                         NumRadicado = pp.NUMERORADICADO,
                         FechaRadicado = pp.FECHARADICADO
                     }).FirstOrDefault();
        }



        /// <summary>
        /// Método para cargar los procesos y sus pasos
        /// </summary>
        public List<ProcesoPasoAuxilio_MPE> SeleccionarProcesoPasos()
        { return _contexto.ProcesoPasoAuxilio_MPE.OrderBy(x => x.ORDEN).ToList(); }



        /// <summary>
        /// Método para consultar el estado de los procesos de la prestacion
        /// </summary>
        /// <param name="codPrestacion">Prestacion</param>
        public List<ProcesoPrestacionAuxilio_MPE> SeleccionarProcesosPrestacion(Decimal codPrestacion)
        { return _contexto.ProcesoPrestacionAuxilio_MPE.Where(x => x.CODPRESTACION == codPrestacion).OrderBy(x => x.CODPROCESOPRESTACION).ToList(); }



        /// <summary>
        /// Método para seleccionar el estado de proceso del paso
        /// </summary>
        /// <param name="codProcesoPrestacion">Proceso</param>
        public ProcesoPrestacionAuxilio_MPE SeleccionarProcesoPrestacion(Decimal codProcesoPrestacion)
        { return _contexto.ProcesoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACION == codProcesoPrestacion); }



        /// <summary>
        /// Método para seleccionar el estado de la solicitud
        /// </summary>
        /// <param name="codEstadoPrestacion">Estado de la prestacion</param>
        public String SeleccionarEstadoPrestacion(Decimal codEstadoPrestacion)
        { return _contexto.EstadoPrestacionAuxilio_MPE.FirstOrDefault(x => x.CODESTADOPRESTACION == codEstadoPrestacion).ESTADOPRESTACION; }



        /// <summary>
        /// Método para cargar el beneficiario
        /// </summary>
        public AuxilioBeneficiario_M CargaBeneficiario(Decimal codBeneficiario)
        {
            // The filter on `CodAuxilioBeneficiario` is applied after the projection, but Entity
            // Framework still turns it into a condition on `CODAUXILIOBENEFICIARIO` in the query.
            // Only the first match is materialized. `codBeneficiario` is the beneficiary row key,
            // not the benefit code.
            var datos = (from ab in _contexto.AuxilioBeneficiario_MPE
                         select new AuxilioBeneficiario_M
                         {
                             // Both `NumeroCuentaConfirmar` and `RpteNumeroCuentaConfirmar` are
                             // filled from the same stored account numbers, and
                             // `RpteEmailConfirmar` from the stored email. As a result, a loaded
                             // record has its confirmation fields already equal to the originals.
                             CodAuxilioBeneficiario = ab.CODAUXILIOBENEFICIARIO,
                             CodPrestacion = ab.CODPRESTACION,
                             CodTipoDocumento = ab.CODTIPODOCUMENTO,
                             NumDocumento = ab.NUMDOCUMENTO,
                             NombreCompleto = ab.NOMBRECOMPLETO,
                             Apellido1 = ab.APELLIDO1,
                             Apellido2 = ab.APELLIDO2,
                             Nombre1 = ab.NOMBRE1,
                             Nombre2 = ab.NOMBRE2,
                             FechaNacimiento = ab.FECHANACIMIENTO,
                             Edad = ab.EDAD,
                             CodParentesco = ab.CODPARENTESCO,
                             CodBanco = ab.CODBANCO,
                             CodTipoPago = ab.CODTIPOPAGO,
                             CodCuentaTipo = ab.CODCUENTATIPO,
                             NumeroCuenta = ab.NUMEROCUENTA,
                             NumeroCuentaConfirmar = ab.NUMEROCUENTA,
                             RpteCodTipoDocumento = ab.RPTECODTIPODOCUMENTO,
                             RpteNumDocumento = ab.RPTENUMDOCUMENTO,
                             RpteNombreCompleto = ab.RPTENOMBRECOMPLETO,
                             RpteApellido1 = ab.RPTEAPELLIDO1,
                             RpteApellido2 = ab.RPTEAPELLIDO2,
                             RpteNombre1 = ab.RPTENOMBRE1,
                             RpteNombre2 = ab.RPTENOMBRE2,
                             RpteCodCiudad = ab.RPTECODCIUDAD,
                             RpteDireccion = ab.RPTEDIRECCION,
                             RpteTelefono = ab.RPTETELEFONO,
                             RpteEmail = ab.RPTEEMAIL,
                             RpteEmailConfirmar = ab.RPTEEMAIL,
                             RpteNumTarjetaProfesional = ab.RPTENUMTARJETAPROFESIONAL,
                             RpteRelacion = ab.RPTERELACION,
                             RpteCodBanco = ab.RPTECODBANCO,
                             RpteCodTipoPago = ab.RPTECODTIPOPAGO,
                             RpteCodCuentaTipo = ab.RPTECODCUENTATIPO,
                             RpteNumeroCuenta = ab.RPTENUMEROCUENTA,
                             RpteNumeroCuentaConfirmar = ab.RPTENUMEROCUENTA
                         }).FirstOrDefault(x => x.CodAuxilioBeneficiario == codBeneficiario);

            // Null when no beneficiary has that key.
            return datos;
        }



        /// <summary>
        /// Método para validar que el empleado o beneficiario mire con situación administrativa estado nomina ( L y R EN cosmos)
        /// </summary>
        public List<ValidaAdministrativo_M> ValidarAdministrativo(Decimal? codEmpleado)
        {
            // Only linkage rows whose `TIPOREG` is 1 or 2 are considered.
            List<Decimal> tipoRegList = new List<Decimal> { 1, 2 };
            // The query also drops rows without a start date. The list is materialized here, so
            // the loop below works in memory.
            List<VinculacionDet_MPP> lista = _contexto.VinculacionDet_MPP.Where
                                                      (x => x.CODEMPLEADO == codEmpleado
                                                            && x.FECHAINI != null && tipoRegList.Contains(x.TIPOREG)).ToList();


            // One output entry is produced per linkage row, so duplicates in the source give
            // duplicate entries.
            List<ValidaAdministrativo_M> do_ = new List<ValidaAdministrativo_M>();
            foreach (VinculacionDet_MPP l in lista)
            {
                // The lookup's `CODENTRADA` is compared as text, so the numeric scheme code is
                // converted first. For example, a scheme code of 3 becomes "3".
                string valor = l.CODESQUEMA.ToString();
                // A separate query is run for each linkage row against the alias table, filtered
                // on the fixed alias code and the scheme text. Only the first match is used.
                AliasNumeroDet_MH listMH = _contexto.AliasNumeroDet_MH.FirstOrDefault(x => x.CODALIASNUMERO == "IXDEDOR_DESQU" && x.CODENTRADA == valor);
                // When no alias entry matches, `Estado` is set to an empty string rather than
                // null.
                do_.Add(new ValidaAdministrativo_M()
                {
                    CodEmpleado = l.CODEMPLEADO,
                    FechaIni = l.FECHAINI,
                    FechaFin = l.FECHAFIN,
                    Estado = listMH != null ? listMH.CODSALIDA : String.Empty
                });
            }
            // Sorting happens in memory after the loop, so the result is ordered by start date
            // whatever order the database returned. All start dates are non-null because of the
            // earlier filter.
            var valores = do_.OrderBy(x => x.FechaIni).ToList();
            // An employee with no qualifying rows, including a `codEmpleado` that matches nothing,
            // gets an empty list.
            return valores;
        }
    }
}
