/*
 * Queues a PDF report request for one employee and exposes lookups of that employee's earlier
 * requests and basic data. IniciarProcesoCertificado reads the report code from configuration.
 * ObtenerPeticionReporte builds the request XML and the request record from that report's
 * parameter definitions, and InsertarPeticion stores the record through InteresesCesantiasBD. The
 * remaining public methods pass straight through to the same data-access object.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FendaNo.Modelo.Pensionado;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using Peticion_MPE = FendaNo.Modelo.PE.Peticion_MPE;
using Reporte_MPE = FendaNo.Modelo.PE.TO.Reporte_MPE_TO;
using ParametroReporte_M = FendaNo.Modelo.PE.PEParticular.ParametroReporte_M;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Procesos para el certificado
    /// </summary>
    public class CertCesantiaseInteresesPrc : BasePrc
    {
        #region "Propiedades"
        /// <summary>
        /// Single data-access object used both to store requests and to look up employees; created
        /// in the constructor on the inherited Motor.
        /// </summary>
        private InteresesCesantiasBD _interesesCesantiasBD;               
        #endregion

        #region "Inicialización"
        /// <summary>
        /// Constructor
        /// </summary>
        public CertCesantiaseInteresesPrc(Motor MotorBD) : base(MotorBD)
        {
            _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
        }
        #endregion

        #region "Métodos AEC"
        public List<PeticionArchivoCertCes_M> CargarPeticionesCertificadoCI(decimal codEmpleado)
        {
            return _interesesCesantiasBD.CargarPeticionesCertificadoCI(codEmpleado);
        }

        public void IniciarProcesoCertificado(CertCesantiaseInteresesVM filtro)
        {
            // The report code comes from configuration key CCI_CODREP, falling back to the default
            // written here; a non-numeric configured value makes decimal.Parse throw
            // FormatException.
            decimal codigoReporte = decimal.Parse(Motor.LeerConfiguracion2("CCI_CODREP", "10653"));
            if (string.IsNullOrWhiteSpace(codigoReporte.ToString())) throw new ApplicationException("Debe configurar el código de reporte para el reporte de certificados CONFIGURACION2_TH: 'CCI_CODREP'");
            // Builds the request for the filter's employee, then stores it; the new request's code
            // is not returned to the caller.
            PeticionReporte_M peticionReporte = ObtenerPeticionReporte(codigoReporte, filtro.CodEmpleado);
            InsertarPeticion(peticionReporte);
        }

        public PeticionReporte_M ObtenerPeticionReporte(decimal codReporte, decimal codEmpleado)
        {
            using (ReportePrc reportePrc = new ReportePrc(Motor))
            {
                //Seleccionar el reporte
                Reporte_MPE reporte = reportePrc.Seleccionar(codReporte);
                if (reporte == null) throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));

                //Seleccionar los parámetros del reporte con su tipo
                List<ParametroReporte_M> parametrosReporte = reportePrc.SeleccionarParametroConTipo(reporte.CODREPORTE);
                // Only parameter code 1 receives the employee code; every other parameter gets an
                // empty value but keeps its data type.
                var params1 = parametrosReporte.Select(a => new { CodParametro = a.Parametro.CODPARAMETRO, TipoDato = a.ParametroTipo.TIPODATO, Valor = a.Parametro.CODPARAMETRO == 1 ? codEmpleado.ToString() : string.Empty });


                XDocument peticionReporte = new XDocument
                (
                    new XDeclaration("1.0", "utf-16", null),
                    new XElement("PeticionReporte",
                    new XElement("CodReporte", reporte.CODREPORTE),
                    new XElement("Formato", "PDF"),
                    new XElement("Params", from o in params1
                                           orderby o.CodParametro
                                           select new XElement("Param",
                                            new XElement("Cod", o.CodParametro),
                                            new XElement("Valor", o.Valor),
                                            new XElement("TipoDato", o.TipoDato)
                    ))
                ));
                System.IO.StringWriter sw1 = new System.IO.StringWriter();
                System.Xml.XmlTextWriter xw1 = new System.Xml.XmlTextWriter(sw1);
                peticionReporte.WriteTo(xw1);
                // The XML is written with a utf-16 declaration. That text is then rewritten to
                // ISO-8859-1, and every double quote becomes a single quote, including those in
                // the declaration.
                string paramXml = sw1.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                IEnumerable<string> params2 = from a in params1 orderby a.CodParametro select a.Valor;
                // The request name is the report title followed by the values in parameter order:
                // employee 123 with parameters 1 and 2 gives "title (123,)".
                string valorParamsReporte = string.Join(",", params2.ToArray());
                string nombrePeticion = reporte.REPORTE + " (" + valorParamsReporte + ")";

                // The request starts in state "I" with the user, connection and IP taken from the
                // engine certificate; PESO and CODREPORTE are copied from the report.
                Peticion_MPE peticion = new Peticion_MPE
                {
                    PETICION = nombrePeticion,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = paramXml,
                    ESTADO = "I", // Iniciado
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP
                };

                return new PeticionReporte_M { Peticion = peticion, Reporte = reporte };
            }
        }

        /// <summary>
        /// Returns the key the data layer assigned to the stored request.
        /// </summary>
        private decimal InsertarPeticion(PeticionReporte_M peticionReporte)
        {
            decimal codPeticion = _interesesCesantiasBD.InsertarPeticion(peticionReporte.Peticion);
            return codPeticion;
        }
        #endregion

        #region "Métodos TL"
        /// <summary>
        /// Obtiene los datos básicos del empleado a partir de su código
        /// </summary>
        public Empleado_MPP ObtenerDatosEmpleado(decimal codEmpleado)
        {
            return _interesesCesantiasBD.ObtenerDatosEmpleado(codEmpleado);
        }
        #endregion
    }
}
