using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PE.BD.Contexto;
using Pensionado_MPP = FendaNo.Modelo.Pensionado.Pensionado_MPP;
using Novedad_MFM = FendaNo.Modelo.FM.Novedad_MFM;
using ObservacionReversarNomina = EvbeLio.PE.Modelo.ObservacionReversarNomina;
using PensionadoPlanta_M = EvbeLio.PE.Modelo.PensionadoPlanta_M;

namespace EvbeLio.PP.BD
{
    /// <summary>
    /// Consultas del esquema de pensionados que usa PensionadoPrc: pensionado, pensión y último detalle de su vinculación,
    /// beneficiarios activos y las listas de las alertas por edad, documento, escolaridad y fecha límite.
    /// </summary>
    public partial class PensionadoBD
    {
        public Pensionado_MPP SeleccionarPensionado(decimal numVinculacion)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                return contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
            }
        }

        /// <summary>El pensionado más reciente del empleado (mayor número de vinculación)</summary>
        public Pensionado_MPP SeleccionarPensionadoXCodEmpleado(decimal codEmpleado)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                return contexto.Pensionado_MPP.Where(x => x.CODEMPLEADO == codEmpleado).OrderByDescending(x => x.NUMVINCULACION).FirstOrDefault();
            }
        }

        /// <summary>La pensión del pensionado de la vinculación (017 PensionadoConsultaPrc.CerrarVinculacionAnterior)</summary>
        public Pension_MPP SeleccionarPension(decimal numVinculacion)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                return (from p in contexto.Pensionado_MPP
                        join pe in contexto.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                        where p.NUMVINCULACION == numVinculacion
                        select pe).FirstOrDefault();
            }
        }

        /// <summary>
        /// La configuración del tipo de prestación y de trámite de la pensión de la vinculación (PRESTACIONTRAMITECONFIG_TPP);
        /// null si la pensión no tiene trámite o no hay configuración.
        /// </summary>
        public PrestacionTramiteConfig_MPP ObtenerPrestacionTramiteConfig(decimal numVinculacion)
        {
            var pension = SeleccionarPension(numVinculacion);
            if (pension == null || !pension.CODTIPOTRAMITE.HasValue)
                return null;
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                return contexto.PrestacionTramiteConfig_TPP.FirstOrDefault(x => x.CODTIPOPRESTACION == pension.CODTIPOPRESTACION
                    && x.CODTIPOTRAMITE == pension.CODTIPOTRAMITE.Value);
            }
        }

        public Pension_MPP SeleccionarPensionXCodPEnsion(decimal codPension)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                return contexto.Pension_MPP.FirstOrDefault(x => x.CODPENSION == codPension);
            }
        }

        /// <summary>
        /// Último detalle de la vinculación (mayor fecha de inicio); sin incluyeNoConfirmado solo los confirmados (TipoReg 1 y 2),
        /// y con fechaCorte solo los que inician hasta esa fecha.
        /// </summary>
        public VinculacionDet_MPP SeleccionarUltimaVinculacionDet(decimal numVinculacion, bool incluyeNoConfirmado = false, DateTime? fechaCorte = null)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                var consulta = contexto.VinculacionDet_MPP.Where(x => x.NUMVINCULACION == numVinculacion && x.FECHAINI != null);
                if (!incluyeNoConfirmado)
                    consulta = consulta.Where(x => x.TIPOREG == 1 || x.TIPOREG == 2);
                if (fechaCorte.HasValue)
                    consulta = consulta.Where(x => x.FECHAINI <= fechaCorte.Value);
                return consulta.OrderByDescending(x => x.FECHAINI).FirstOrDefault();
            }
        }

        /// <summary>Beneficiarios sin retiro que comparten la pensión del pensionado de la vinculación</summary>
        public List<Pensionado_MPP> CargarListaBeneficiariosActivos(decimal numVinculacion)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                var pensionado = contexto.Pensionado_MPP.FirstOrDefault(x => x.NUMVINCULACION == numVinculacion);
                if (pensionado == null || pensionado.CODPENSION == null)
                    return new List<Pensionado_MPP>();
                return contexto.Pensionado_MPP.Where(x => x.CODPENSION == pensionado.CODPENSION && x.RETIROFECHA == null).ToList();
            }
        }

        /// <summary>Empleado del documento con sus vinculaciones de pensionado y los detalles de cada una; null si no existe</summary>
        public PensionadoPlanta_M CargarDatosPensionadoPlanta(decimal codTipoDocumento, string numeroDocumento)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                var empleado = contexto.Empleado_MPP.FirstOrDefault(x => x.CODTIPODOCUMENTO == codTipoDocumento && x.NUMDOCUMENTO == numeroDocumento);
                if (empleado == null)
                    return null;
                List<Vinculacion_MPP> vinculaciones;
                using (PPContexto contextoPP = new PPContexto(Motor))
                    vinculaciones = contextoPP.Vinculacion_MPP.Where(x => x.CODEMPLEADO == empleado.CODEMPLEADO).ToList();
                return new PensionadoPlanta_M
                {
                    CodEmpleado = empleado.CODEMPLEADO,
                    NombreEmpleado = ((empleado.NOMBRE1 + " " + empleado.NOMBRE2).Trim() + " " + (empleado.APELLIDO1 + " " + empleado.APELLIDO2).Trim()).Trim(),
                    CodTipoDocumento = empleado.CODTIPODOCUMENTO,
                    NumeroDocumento = empleado.NUMDOCUMENTO,
                    PensionadoVinculacion = vinculaciones.Select(v => new EvbeLio.PE.Modelo.PensionadoVinculacion_M { Vinculacion = v }).ToList()
                };
            }
        }

        /// <summary>Pensionados sin retiro cuya pensión del tipo de prestación ya pasó su fecha límite, con los correos del empleado</summary>
        public List<PensionFechaLimiteVencida> ObtenerListaPrestacionFechaLimiteVencidad(decimal codTipoPrestacion)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                DateTime hoy = DateTime.Today;
                return (from pe in contexto.Pensionado_MPP
                        join p in contexto.Pension_MPP on pe.CODPENSION equals p.CODPENSION
                        join e in contexto.Empleado_MPP on pe.CODEMPLEADO equals e.CODEMPLEADO
                        where p.CODTIPOPRESTACION == codTipoPrestacion && p.FECHALIMITE != null && p.FECHALIMITE < hoy && pe.RETIROFECHA == null
                        select new PensionFechaLimiteVencida { NumVinculacion = pe.NUMVINCULACION, FechaVencimiento = p.FECHALIMITE, Email = e.EMAIL, EmailPersonal = e.EMAILPERSONAL }).ToList();
            }
        }

        /// <summary>Pensionados sin retiro de pensiones del tipo de prestación que cumplen la edad dentro de los días de aviso</summary>
        public List<PensionEdadCumplida_M> CargarPensionEdadCumplidaLista(decimal codTipoPrestacion, int edad, int diasAviso)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                DateTime nacidoHasta = DateTime.Today.AddDays(diasAviso).AddYears(-edad);
                return (from pe in contexto.Pensionado_MPP
                        join p in contexto.Pension_MPP on pe.CODPENSION equals p.CODPENSION
                        join e in contexto.Empleado_MPP on pe.CODEMPLEADO equals e.CODEMPLEADO
                        where p.CODTIPOPRESTACION == codTipoPrestacion && pe.RETIROFECHA == null && e.FECHANACIMIENTO <= nacidoHasta
                        select new { pe, e.FECHANACIMIENTO, e.EMAIL, e.EMAILPERSONAL }).ToList()
                        .Select(x => new PensionEdadCumplida_M { Pensionado = x.pe, FechaNacimiento = x.FECHANACIMIENTO, Email = x.EMAIL, EmailPersonal = x.EMAILPERSONAL }).ToList();
            }
        }

        /// <summary>Beneficiarios sin retiro (con parentesco) que cumplen la edad dentro de los días de aviso: deben cambiar su documento</summary>
        public List<DocumentoEdadCumplida_M> CargarDocumentoEdadCumplidaLista(int edad, int diasAviso)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                DateTime nacidoHasta = DateTime.Today.AddDays(diasAviso).AddYears(-edad);
                return (from pe in contexto.Pensionado_MPP
                        join e in contexto.Empleado_MPP on pe.CODEMPLEADO equals e.CODEMPLEADO
                        where pe.CODPARENTESCO != null && pe.RETIROFECHA == null && e.FECHANACIMIENTO <= nacidoHasta
                        select new { pe, e.FECHANACIMIENTO, e.EMAIL, e.EMAILPERSONAL }).ToList()
                        .Select(x => new DocumentoEdadCumplida_M { Pensionado = x.pe, FechaNacimiento = x.FECHANACIMIENTO, FechaSugerida = x.FECHANACIMIENTO.AddYears(edad), Email = x.EMAIL, EmailPersonal = x.EMAILPERSONAL }).ToList();
            }
        }

        /// <summary>Beneficiarios sin retiro cuya escolaridad vence a la fecha de aviso (EsAviso) o a la de contabilidad (EsVencimiento)</summary>
        public List<PensionadoEscolaridadVencida_M> SeleccionarPensionadoEscolaridadVencida(DateTime fechaAviso, DateTime fechaContabilidad)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                var ultimos = contexto.EscolaridadPeriodos_MPP.GroupBy(t => t.NUMVINCULACION).Select(g => new { NUMVINCULACION = g.Key, FECHAVENCE = g.Max(t => t.FECHAVENCIMIENTO ?? t.FECHAFIN) });
                return (from t in ultimos
                        join pe in contexto.Pensionado_MPP on t.NUMVINCULACION equals pe.NUMVINCULACION
                        join e in contexto.Empleado_MPP on pe.CODEMPLEADO equals e.CODEMPLEADO
                        where pe.RETIROFECHA == null && t.FECHAVENCE <= fechaAviso
                        select new { pe.NUMVINCULACION, e.FECHANACIMIENTO, e.EMAIL, t.FECHAVENCE }).ToList()
                        .Select(x => new PensionadoEscolaridadVencida_M { NumVinculacion = x.NUMVINCULACION, FechaNacimiento = x.FECHANACIMIENTO, Correo = x.EMAIL, EsAviso = x.FECHAVENCE > fechaContabilidad, EsVencimiento = x.FECHAVENCE <= fechaContabilidad }).ToList();
            }
        }

        /// <summary>Retiros de beneficiarios (con parentesco, sin retiro) que cumplieron 19 años: una novedad por beneficiario</summary>
        public List<Novedad_MFM> Cargar19AntesCumplirLista()
        {
            return NovedadesRetiroPorEdad(19, true);
        }

        /// <summary>Retiros de beneficiarios (con parentesco, sin retiro) que cumplieron 18 años</summary>
        public List<Novedad_MFM> PosMorten18CumplirLista()
        {
            return NovedadesRetiroPorEdad(18, true);
        }

        /// <summary>Retiros de beneficiarios (con parentesco, sin retiro) que cumplieron 18 años y deben cambiar su documento</summary>
        public List<Novedad_MFM> CargarDocumentoEdadCumplidaListaPAaraRetiro()
        {
            return NovedadesRetiroPorEdad(18, true);
        }

        private List<Novedad_MFM> NovedadesRetiroPorEdad(int edad, bool soloBeneficiarios)
        {
            using (BDContextoPension contexto = new BDContextoPension(Motor))
            {
                DateTime nacidoHasta = DateTime.Today.AddYears(-edad);
                return (from pe in contexto.Pensionado_MPP
                        join e in contexto.Empleado_MPP on pe.CODEMPLEADO equals e.CODEMPLEADO
                        where (!soloBeneficiarios || pe.CODPARENTESCO != null) && pe.RETIROFECHA == null && e.FECHANACIMIENTO <= nacidoHasta
                        select new { e.CODEMPLEADO, e.CODTIPODOCUMENTO, e.NUMDOCUMENTO }).ToList()
                        .Select(x => new Novedad_MFM { CODTIPONOVEDAD = (decimal)EvbeLio.FM.Modelo.EnumFMTipoNovedad.Retiro, CODEMPLEADO = x.CODEMPLEADO, CODTIPODOCUMENTO = x.CODTIPODOCUMENTO, NUMERODOCUMENTO = x.NUMDOCUMENTO }).ToList();
            }
        }

        /// <summary>Observaciones de las reversiones de nómina de la prestación, en la base de la entidad</summary>
        public List<ObservacionReversarNomina> CargarListaObservacionPrestacion(decimal codPrestacion, Motor motorEntidad)
        {
            using (PEPrestacionContexto db = new PEPrestacionContexto(motorEntidad))
            {
                return db.ReversarNomina_MPP.Where(r => r.CODPRESTACION == codPrestacion).OrderBy(r => r.CODREVERSONOMINA)
                    .Select(r => new { r.CODREVERSONOMINA, r.OBSERVACION, DOCUMENTO = db.ReversarNominaDoc_MPP.Any(d => d.CODREVERSONOMINA == r.CODREVERSONOMINA) }).ToList()
                    .Select(r => new ObservacionReversarNomina { CODREVERSONOMINA = r.CODREVERSONOMINA, CODPRESTACION = codPrestacion, OBSERVACION = r.OBSERVACION, DOCUMENTO = r.DOCUMENTO }).ToList();
            }
        }
    }
}
