/*
 * Finds pensioners and their representatives whose Registraduría identity record carries a
 * "deceased" status code, records report requests, and reads single Registraduría rows. The
 * deceased codes are read once, in the constructor, from the configuration key RNEC_COD_FALLECIDO,
 * and both deceased queries filter on them. ObtenerFiltroFallecidosRegistraduria picks which of
 * the two private queries to run from a one-letter person type. InsertarPeticionReporte first
 * flags the report and saves, then numbers the request from the global "Peticion" sequence and
 * saves again. Report and Registraduría table access go through one context; the deceased queries
 * go through the other.
 */
#region

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using Registraduria_MH = EvbeLio.HG.Modelo.Registraduria_MH;
#endregion

namespace EvbeLio.PP.BD
{
    public partial class RegistraduriaBD : BaseBD
    {
        /// <summary>
        /// Used for the report and request tables and for ObtenerDatosRegistraduriaTabla.
        /// </summary>
        private PensionContexto _pensionContexto;
        /// <summary>
        /// Used only by the two deceased queries.
        /// </summary>
        private PensionadoContexto _pensionadoContexto;
        /// <summary>
        /// Document-type code that both deceased queries require, on the employee row or on the
        /// representative row.
        /// </summary>
        readonly decimal tipoDocumentoValido = 1;
        
        /// <summary>
        /// Status codes as raw text from the comma-separated setting, with "21" when it is unset.
        /// They are not trimmed, so "21, 22" yields "21" and " 22".
        /// </summary>
        private readonly string[] _estadosFallecido;


        #region Constructor

        /// <summary>
        /// Both contexts are built on the same Motor as the base class.
        /// </summary>
        public RegistraduriaBD(Motor motor) : base(motor)
        {
            _pensionContexto = new PensionContexto(Motor);
            _pensionadoContexto = new PensionadoContexto(Motor);

             // Cargar los códigos de estado fallecido desde configuración
            _estadosFallecido = Motor.LeerConfiguracion2("RNEC_COD_FALLECIDO", "21")
                                     .Split(',')
                                     .ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _pensionContexto.Dispose();

            _pensionContexto = null;

            base.Dispose(disposing);
        }
        /// <summary>
        /// Returns the new request number, or null with nothing saved when peticionReporte is null.
        /// </summary>
        public decimal? InsertarPeticionReporte(PeticionReporte_M peticionReporte)
        {
            decimal? secuenciaPeticion = null;

            if (peticionReporte != null)
            {
                // Matches on the report's CODREPORTE. When no row matches, the flag step is
                // skipped and the request is still inserted.
                var reporteExiste = _pensionContexto.Reporte_MPE.FirstOrDefault(x => x.CODREPORTE == peticionReporte.Reporte.CODREPORTE);

                if (reporteExiste != null) reporteExiste.REQUIEREFIRMADIGITAL = "N";

                // This first save commits the flag change on its own, so it stays even if the
                // sequence read or the second save fails.
                _pensionContexto.SaveChanges();

                // The sequence value is read before the insert because it becomes both the request
                // key and part of the XML parameter.
                secuenciaPeticion = Convert.ToDecimal(Motor.ValorSecuenciaGlobal("Peticion"));
                peticionReporte.Peticion.CODPETICION = secuenciaPeticion.Value;
                peticionReporte.Peticion.PARAMXML = ObtenerParametroXML(peticionReporte.Reporte, secuenciaPeticion.Value);

                _pensionContexto.Peticion_MPE.Add(peticionReporte.Peticion);
                _pensionContexto.SaveChanges();
            }

            return secuenciaPeticion;
        }

        /// <summary>
        /// The (long) cast drops any fractional part of codPeticion and throws OverflowException
        /// outside the long range.
        /// </summary>
        private string ObtenerParametroXML(Reporte_MPE reporte, decimal codPeticion) => Xml.Serializar(new ParamPeticion(string.Empty, (long)codPeticion, true, false, reporte.CODMODULO, reporte.OBJETOBD));

        /// <summary>
        /// "P" returns pensioner type 1 and "B" returns type 2. "R" returns representatives only.
        /// </summary>
        public List<RegistraduriaFallecidosItem> ObtenerFiltroFallecidosRegistraduria(decimal? numDocumento = null, string tipoPersona="")
        {
            List<RegistraduriaFallecidosItem> lisConsulta;
            switch (tipoPersona)
            {
                case "P":
                    lisConsulta = ObtenerPensionadosRegistraduriaFallecidos(numDocumento, 1);
                    break;
                case "B":
                    lisConsulta = ObtenerPensionadosRegistraduriaFallecidos(numDocumento, 2);
                    break;
                case "R":
                    lisConsulta = ObtenerRepresentantesRegistraduriaFallecidos(numDocumento);
                    break;
                // Any other value, including the default "" and null, returns pensioners of every
                // type followed by representatives. The lists are only concatenated, so a person
                // who is both appears twice.
                default:
                    lisConsulta = ObtenerPensionadosRegistraduriaFallecidos(numDocumento, null);
                    lisConsulta.AddRange(ObtenerRepresentantesRegistraduriaFallecidos(numDocumento));
                    break;
            }
            return lisConsulta;
        }

        /// <summary>
        /// Pensionados activos (vinculación en estado 1) con documento de tipo válido cuyo estado
        /// de cédula en la Registraduría es de fallecido. codPensionadoTipo null trae todos los
        /// tipos; numDocumento null trae todos los documentos.
        /// </summary>
        private List<RegistraduriaFallecidosItem> ObtenerPensionadosRegistraduriaFallecidos(decimal? numDocumento, decimal? codPensionadoTipo)
        {
            // The number is compared as text with NUMDOCUMENTO, so its decimal string form must
            // equal the stored text exactly. For example, 1020304050 becomes "1020304050".
            string documento = numDocumento?.ToString();
            // Every join is inner. A pensioner missing any linked row (Registraduría record,
            // pension, benefit type and so on) is left out.
            return (from p in _pensionadoContexto.Pensionado_MPP
                    join v in _pensionadoContexto.Vinculacion_MPP on p.NUMVINCULACION equals v.NUMVINCULACION
                    join e in _pensionadoContexto.Empleado_MPP on v.CODEMPLEADO equals e.CODEMPLEADO
                    join td in _pensionadoContexto.TipoDocumento_MPP on e.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                    join r in _pensionadoContexto.Registraduria_MH on e.NUMDOCUMENTO equals r.NUMDOCUMENTO
                    join pt in _pensionadoContexto.PensionadoTipo_MH on p.CODPENSIONADOTIPO equals pt.CODPENSIONADOTIPO
                    join pe in _pensionadoContexto.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                    join tp in _pensionadoContexto.TipoPrestacion_MPP on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                    where e.CODTIPODOCUMENTO == tipoDocumentoValido
                          && v.CODVINCULACIONESTADO == 1
                          && _estadosFallecido.Contains(r.ESTADOCEDULA)
                          && (documento == null || e.NUMDOCUMENTO == documento)
                          && (!codPensionadoTipo.HasValue || p.CODPENSIONADOTIPO == codPensionadoTipo.Value)
                    select new RegistraduriaFallecidosItem
                    {
                        NumVinculacion = p.NUMVINCULACION,
                        CodTipoPersona = p.CODPENSIONADOTIPO,
                        TipoPersona = pt.PENSIONADOTIPO,
                        CodPrestacion = pe.CODTIPOPRESTACION,
                        TipoPrestacion = tp.TIPOPRESTACION,
                        NumeroDocumento = e.NUMDOCUMENTO,
                        TipoDocumento = td.TIPODOCUMENTO,
                        PrimerNombre = r.PRIMERNOMBRE,
                        SegundoNombre = r.SEGUNDONOMBRE,
                        PrimerApellido = r.PRIMERAPELLIDO,
                        Particula = r.PARTICULA,
                        SegundoApellido = r.SEGUNDOAPELLIDO,
                        FechaDefuncion = r.FECHADEFUNCION,
                        FechaConsulta = r.FECHACONSULTA
                    }).ToList();
        }

        /// <summary>
        /// Representantes activos (CODESTADO 1) con documento de tipo válido cuyo estado de cédula
        /// en la Registraduría es de fallecido; tipo de persona 3 ("R").
        /// </summary>
        private List<RegistraduriaFallecidosItem> ObtenerRepresentantesRegistraduriaFallecidos(decimal? numDocumento)
        {
            string documento = numDocumento?.ToString();
            // Same inner-join rule as the pensioner query, but the document and its type come from
            // the representative row itself.
            return (from pr in _pensionadoContexto.PensionadoRepresentante_MPP
                    join td in _pensionadoContexto.TipoDocumento_MPP on pr.CODTIPODOCUMENTO equals td.CODTIPODOCUMENTO
                    join r in _pensionadoContexto.Registraduria_MH on pr.NUMERODOCUMENTO equals r.NUMDOCUMENTO
                    join p in _pensionadoContexto.Pensionado_MPP on pr.NUMVINCULACION equals p.NUMVINCULACION
                    join pe in _pensionadoContexto.Pension_MPP on p.CODPENSION equals (decimal?)pe.CODPENSION
                    join tp in _pensionadoContexto.TipoPrestacion_MPP on pe.CODTIPOPRESTACION equals tp.CODTIPOPRESTACION
                    where pr.CODTIPODOCUMENTO == tipoDocumentoValido
                          && pr.CODESTADO == 1
                          && _estadosFallecido.Contains(r.ESTADOCEDULA)
                          && (documento == null || pr.NUMERODOCUMENTO == documento)
                    select new RegistraduriaFallecidosItem
                    {
                        NumVinculacion = pr.NUMVINCULACION,
                        CodTipoPersona = 3,
                        TipoPersona = "REPRESENTANTE",
                        CodPrestacion = pe.CODTIPOPRESTACION,
                        TipoPrestacion = tp.TIPOPRESTACION,
                        NumeroDocumento = pr.NUMERODOCUMENTO,
                        TipoDocumento = td.TIPODOCUMENTO,
                        PrimerNombre = r.PRIMERNOMBRE,
                        SegundoNombre = r.SEGUNDONOMBRE,
                        PrimerApellido = r.PRIMERAPELLIDO,
                        Particula = r.PARTICULA,
                        SegundoApellido = r.SEGUNDOAPELLIDO,
                        FechaDefuncion = r.FECHADEFUNCION,
                        FechaConsulta = r.FECHACONSULTA
                    }).ToList();
        }

        /// <summary>
        /// Returns the first row for the document, or null when there is none.
        /// </summary>
        public Registraduria_MH ObtenerDatosRegistraduriaTabla(string numDocumento) =>
            _pensionContexto.Registraduria_MH.Where(r => r.NUMDOCUMENTO == numDocumento).FirstOrDefault();
#endregion
    }
}
