using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Dynamic.Core;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : EVROLIN.HG.BD.BaseBD
    {
        /// <summary>
        /// Actualiza los datos de cuenta (tipo de cuenta, banco y número de cuenta) según el tipo de prestación padre,
        /// y los nombres, tipo de documento y número de documento del empleado
        /// </summary>
        public void actualizarPrestacionReproceso(SolicitudOTViewModel solicitud)
        {
            // Expects a row for CodPrestacion. A missing row ends in a NullReferenceException at
            // the switch.
            var prestacionOT = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == solicitud.CodPrestacion);
            // Codes 2 and 3 both write to the PrestacionOTAux_MPE row. Any other code leaves the
            // account data untouched.
            switch (prestacionOT.CODTIPOPRESTACIONPADRE)
            {
                case 1m:
                case 4m:
                case 5m:
                case 6m:
                    var cesantía = _contexto.PrestacionOTCes_MPE.FirstOrDefault(x => x.CODPRESTACION == solicitud.CodPrestacion);
                    cesantía.CODCUENTATIPO = solicitud.CodCuentaTipo;
                    cesantía.CODBANCO = solicitud.CodBanco;
                    cesantía.NUMCUENTA = solicitud.NumCuenta;
                    break;
                case 3m:
                    var cesantíaPen = _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == solicitud.CodPrestacion);
                    cesantíaPen.CODCUENTATIPO = solicitud.CodCuentaTipo;
                    cesantíaPen.CODBANCO = solicitud.CodBanco;
                    cesantíaPen.NUMCUENTA = solicitud.NumCuenta;
                    break;
                case 2m:
                    var auxilio = _contexto.PrestacionOTAux_MPE.FirstOrDefault(x => x.CODPRESTACION == solicitud.CodPrestacion);
                    auxilio.CODCUENTATIPO = solicitud.CodCuentaTipo;
                    auxilio.CODBANCO = solicitud.CodBanco;
                    auxilio.NUMCUENTA = solicitud.NumCuenta;
                    break;
            }

            var prestacionInfo = _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == solicitud.CodPrestacion);
            // Splits on spaces, ignoring repeated ones. Three parts are taken as first name and
            // two surnames, and NOMBRE2 is cleared. Four or more fill NOMBRE1,
            // NOMBRE2, APELLIDO1 and APELLIDO2 in order, and parts after the fourth are dropped.
            // For example, "Ana María Pérez Gómez Ruiz" loses "Ruiz".
            string[] nombre = solicitud.Empleado.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (nombre.Length == 3)
            {
                prestacionInfo.NOMBRE1 = nombre[0];
                prestacionInfo.NOMBRE2 = null;
                prestacionInfo.APELLIDO1 = nombre[1];
                prestacionInfo.APELLIDO2 = nombre[2];
            }
            else if (nombre.Length > 3)
            {
                prestacionInfo.NOMBRE1 = nombre[0];
                prestacionInfo.NOMBRE2 = nombre[1];
                prestacionInfo.APELLIDO1 = nombre[2];
                prestacionInfo.APELLIDO2 = nombre[3];
            }
            else
            {
                // Fewer than three parts throws before SaveChanges, so this method does not save
                // the account changes made above.
                throw new ApplicationException("El nombre es incorrecto");
            }

            prestacionInfo.NUMDOCUMENTO = solicitud.NumeroDocumento;
            prestacionInfo.CODTIPODOCUMENTO = solicitud.CodTipoDocumento;

            // A single save commits the account, name and document changes together.
            _contexto.SaveChanges();
        }

        public Vinculacion_MPP SeleccionarVinculacion(decimal numVinculacion)
        {
            return _contexto.Vinculacion_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
        }

        public void ActualizarFechaDeceso(decimal codPrestacion, DateTime fechaDeceso)
        {
            // Expects the row to exist. ActualizarPrestacionInfo updates the same field but skips
            // a missing row instead.
            var prestacionInfo = _contexto.PrestacionInfo_MPE.Where(x => x.CODPRESTACION == codPrestacion).FirstOrDefault();
            prestacionInfo.FECHADECESO = fechaDeceso;

            _contexto.SaveChanges();
        }

        public void ActualizarNoTieneDerecho(decimal codBeneficiario, string noTieneDerecho)
        {
            var beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiario);
            // A missing beneficiary is skipped without error and nothing is saved.
            if (beneficiario != null)
            {
                beneficiario.NOTIENEDERECHO = noTieneDerecho;
                // A beneficiary without entitlement loses its payment percentage and suspension
                // mark.
                beneficiario.PORCENTAJEPAGO = null;
                beneficiario.SUSPENDIDO = null;

                _contexto.SaveChanges();
            }
        }

        /// <summary>
        /// La prestación de otros trámites con su información y sus beneficiarios con derecho, para pagarla; los bancos
        /// solo si se piden.
        /// </summary>
        public PagoPrestacionOTItem SeleccionarPagoOT(decimal codPrestacion, bool cargarBancoLista)
        {
            return new PagoPrestacionOTItem
            {
                PrestacionOT_VPE = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion),
                PrestacionInfo_MPE = _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion),
                BeneficiarioLista = SeleccionarBeneficiarioLista(codPrestacion, true),
                BancoLista = cargarBancoLista ? _contexto.Banco_MPE.ToList() : null
            };
        }

        /// <summary>
        /// Beneficiarios de la prestación OT con su banco y tipo de cuenta; la última inconsistencia guardada marca TieneInconsistencia.
        /// </summary>
        public List<PrestacionOTBeneficiario_M> CargarBeneficiarios(decimal codPrestacion)
        {
            var lista = (from b in _contexto.PrestacionOTBeneficiario
                         join ba in _contexto.Banco_MPE on b.CODBANCO equals ba.CODBANCO into bancos
                         from ba in bancos.DefaultIfEmpty()
                         join ct in _contexto.CuentaTipo_MPE on b.CODCUENTATIPO equals ct.CODCUENTATIPO into cuentas
                         from ct in cuentas.DefaultIfEmpty()
                         where b.CODPRESTACION == codPrestacion
                         select new { b, ba, ct }).ToList();

            return lista.Select(x => new PrestacionOTBeneficiario_M
            {
                PrestacionOTBeneficiario = x.b,
                Banco = x.ba,
                CuentaTipo = x.ct,
                TieneInconsistencia = !string.IsNullOrWhiteSpace(x.b.ULTIMAINCONSISTENCIA),
                Inconsistencia = x.b.ULTIMAINCONSISTENCIA
            }).ToList();
        }

        /// <summary>
        /// Tiempo de servicio guardado para la prestación de referencia (como PrestacionEconomicaBD.SeleccionarTiempoServicio), o null.
        /// </summary>
        public FendaNo.Modelo.PE.PEParticular.TiempoServicio_MPE SeleccionarTiempoServicio(decimal codPrestacionRef)
        {
            return _contexto.TiempoServicio_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionRef);
        }

        /// <summary>
        /// Beneficiarios de la prestación OT para el control de la solicitud, con nombres de tipo de documento, parentesco,
        /// banco y tipo de cuenta.
        /// </summary>
        public List<OTBeneficiario_DTO> CargarBeneficiariosOT(decimal codPrestacion)
        {
            return CargarBeneficiariosDTO(codPrestacion, false);
        }

        /// <summary>
        /// Los mismos beneficiarios con los valores que traían de la prestación de referencia (grupo REF: porcentaje de pago,
        /// parentesco, invalidez, representante, suspensión, no tiene derecho e inconsistencia).
        /// </summary>
        public List<OTBeneficiario_DTO> CargarBeneficiariosReferenciaOT(decimal codPrestacion)
        {
            return CargarBeneficiariosDTO(codPrestacion, true);
        }

        private List<OTBeneficiario_DTO> CargarBeneficiariosDTO(decimal codPrestacion, bool referencia)
        {
            var beneficiarios = _contexto.PrestacionOTBeneficiario.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            var tiposDocumento = _contexto.TipoDocumento_MPP.ToList();
            var parentescos = _contexto.Parentesco_MPP.ToList();
            var bancos = _contexto.Banco_MPE.ToList();
            var cuentas = _contexto.CuentaTipo_MPE.ToList();

            return beneficiarios.Select(b =>
            {
                decimal? codParentesco = referencia ? b.CODPARENTESCOREF : b.CODPARENTESCO;
                decimal? codTipoDocumentoRpte = referencia ? b.RPTECODTIPODOCUMENTOREF : b.RPTECODTIPODOCUMENTO;
                return new OTBeneficiario_DTO
                {
                    CodBeneficiario = b.CODPRESTACIONOTBENEFICIARIO,
                    TipoDocumento = tiposDocumento.FirstOrDefault(t => t.CODTIPODOCUMENTO == b.CODTIPODOCUMENTO)?.TIPODOCUMENTO,
                    NumeroDocumento = b.NUMDOCUMENTO,
                    NombreCompleto = b.NOMBRECOMPLETO,
                    Parentesco = parentescos.FirstOrDefault(t => t.CODPARENTESCO == codParentesco)?.PARENTESCO,
                    FechaNacimiento = b.FECHANACIMIENTO,
                    Edad = b.EDAD,
                    PorcentajeInvalidez = referencia ? b.PORCENTAJEINVALIDEZREF : b.PORCENTAJEINVALIDEZ,
                    CodTipoPago = b.CODTIPOPAGO,
                    CodBanco = b.CODBANCO,
                    Banco = bancos.FirstOrDefault(t => t.CODBANCO == b.CODBANCO)?.BANCO,
                    CodTipoCuenta = b.CODCUENTATIPO,
                    TipoCuenta = cuentas.FirstOrDefault(t => t.CODCUENTATIPO == b.CODCUENTATIPO)?.CUENTATIPO,
                    NumeroCuenta = b.NUMCUENTA,
                    PorcentajePago = referencia ? b.PORCENTAJEPAGOREF : b.PORCENTAJEPAGO,
                    Suspendido = referencia ? b.SUSPENDIDOREF : b.SUSPENDIDO,
                    NoTieneDerecho = referencia ? b.NOTIENEDERECHOREF : b.NOTIENEDERECHO,
                    Inconsistencia = referencia ? b.ULTIMAINCONSISTENCIAREF : b.ULTIMAINCONSISTENCIA,
                    RepresentanteLegal = referencia ? b.RPTENOMBRECOMPLETOREF : b.RPTENOMBRECOMPLETO,
                    TipoDocumentoRpte = tiposDocumento.FirstOrDefault(t => t.CODTIPODOCUMENTO == codTipoDocumentoRpte)?.TIPODOCUMENTO,
                    NumeroDocumentoRpte = referencia ? b.RPTENUMDOCUMENTOREF : b.RPTENUMDOCUMENTO
                };
            }).ToList();
        }

        public List<PrestacionOTBeneficiario> SeleccionarListaBeneficiario(decimal codPrestacion)
        {
            return _contexto.PrestacionOTBeneficiario.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public void ActualizarUltimaInconsistencia(decimal codBeneficiario, string ultimaInconsistencia)
        {
            var beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiario);
            if (beneficiario != null)
            {
                beneficiario.ULTIMAINCONSISTENCIA = ultimaInconsistencia;
                _contexto.SaveChanges();
            }
        }

        // Actualiza el motivo de la solicitud
        // según el tipo de prestación
        public void actualizarSolicitudOT(SolicitudOTViewModel solicitud)
        {
            var prestacionOT = _contexto.PrestacionOT_VPE.FirstOrDefault(x => x.CODPRESTACION == solicitud.CodPrestacion);
            string tipo = TipoPresXCodTipoPrestacion(solicitud.CodTipoPrestacion);

            //Actualizar motivo en diferentes prestaciones: PEN/AUX/CES
            if (tipo == "PEN") {
                var pen = SeleccionarPrestacionPen(solicitud.CodPrestacion);
                pen.CODMOTIVO = solicitud.CodMotivo;
            } 
            if (tipo == "AUX")
            {
                var aux = SeleccionarPrestacionAux(solicitud.CodPrestacion);
                aux.CODMOTIVO = solicitud.CodMotivo;
            } 
            if (tipo == "CES")
            {
                var cesantias = SeleccionarPrestacionCes(solicitud.CodPrestacion);
                cesantias.CODMOTIVO = solicitud.CodMotivo;
            } 

            _contexto.SaveChanges();

        }

        public void ActualizarMotivoSolicitudOT(decimal codPrestacion, decimal codMotivoSolicitud, string tipoPrestacion)
        {
            switch (tipoPrestacion)
            {
                case "PEN":
                    var pen = SeleccionarPrestacionPen(codPrestacion);
                    pen.CODMOTIVO = codMotivoSolicitud;
                    break;
                case "CES":
                    var cesantias = SeleccionarPrestacionCes(codPrestacion);
                    cesantias.CODMOTIVO = codMotivoSolicitud;
                    break;
                case "AUX":
                    var aux = SeleccionarPrestacionAux(codPrestacion);
                    aux.CODMOTIVO = codMotivoSolicitud;
                    break;
                default:
                    // Throws before SaveChanges, so nothing is written for an unknown type.
                    throw new ApplicationException("Actualizar motivo: Tipo de prestación no válido");
            }

            _contexto.SaveChanges();
        }

        public void ActualizarPrestacionInfo(decimal codPrestacion, PrestacionInfo_MPE modelo)
        {
            var infoBeneficiario = _contexto.PrestacionInfo_MPE.FirstOrDefault(x => x.CODPRESTACION == codPrestacion);
            if (infoBeneficiario != null)
            {
                // Only the date of death is taken from the model. Its other fields are ignored.
                infoBeneficiario.FECHADECESO = modelo.FECHADECESO;
                _contexto.SaveChanges();
            }
        }

        public List<PrestacionOTBeneficiario> SeleccionarBeneficiarioLista(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            var lista = _contexto.PrestacionOTBeneficiario.Where(x => x.CODPRESTACION == codPrestacion).ToList();
            if (filtrarTieneDerecho)
            {
                // Only the exact value "S" excludes a beneficiary. Null or any other value keeps
                // it.
                if (lista != null && lista.Any()) lista = lista.Where(x => x.NOTIENEDERECHO != "S").ToList();
            }
            return lista;
        }
    }
}
