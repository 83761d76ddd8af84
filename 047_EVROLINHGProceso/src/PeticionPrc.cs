/*
 * Coordinates report requests between a remote services API, database access classes and XML
 * payloads, all through the Motor held by the base class. Searching sends an HTTP GET whose URL is
 * built from an app setting and the serialized model. Inserting wraps caller-supplied parameter
 * XML in a PeticionReporte document and stores it with the report's type and weight. Another path
 * reads a stored request's parameter XML back, takes the value of the parameter named by the
 * report's publish row, looks up the employee for that linkage number and records it against the
 * request.
 */
using EVROLIN.HG.BD;
using EVROLIN.PRC.MD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace EVROLIN.HG.Proceso
{
    public class PeticionPrc : BasePrc
    {
        public PeticionPrc(Motor MotorBD) : base(MotorBD) { }

        public async Task<List<PeticionMD>> Buscar(string CodigoServicio, PeticionMD Modelo)
        {
            string Buscar = string.Empty;
            // Sets the current certificate user on the model before serializing, so the user is
            // sent in the query string.
            Modelo.USUARIO = Motor.Certificado.Usuario;
            string Serializar = SerializarObjetoUrl(Modelo);

            // The query string has CodigoServicio first, then the serialized model pairs after an
            // "&".
            Buscar = LeerAppSetting("APIUrl") + "/api/servicios?CodigoServicio=" + CodigoServicio + "&" + Serializar;

            using (var prCUtil = new UtilHGPrc(Motor))
            {
                List<PeticionMD> modelo = await prCUtil.SolicitudApiAsync<List<PeticionMD>>(Buscar, "Get", null);
                return modelo;
            }

        }

        public long Insertar(string CodReporte, string Formato, string Descripcion, string XML)
        {
            using (PeticionBD prcBD = new PeticionBD(Motor))
            {
                using (ReporteBD prp = new ReporteBD(Motor))
                {

                    // CodReporte is parsed as an int, so non-numeric input throws before any
                    // insert happens. XML is placed inside Params as given, so it must already be
                    // well-formed parameter elements.
                    string xmlPeticion = @"<?xml version='1.0' encoding='ISO-8859-1' ?>
             <PeticionReporte>" +
                                    string.Format("<CodReporte>{0}</CodReporte>", int.Parse(CodReporte)) +
                                    string.Format("<Formato>{0}</Formato>", Formato) +
                                    "<Params>" +
                                    XML + "</Params></PeticionReporte>";

                    string TipoReporte = prp.TipoReporte(int.Parse(CodReporte));
                    decimal Peso = prp.Peso(int.Parse(CodReporte));
                    // New requests are stored with state "I".
                    string Estado = "I";

                    return prcBD.Insertar(Descripcion, TipoReporte, xmlPeticion, "ND", Estado, Peso, "EL", decimal.Parse(CodReporte));
                }
            }
        }

        public DataTable Seleccionar(string CodPeticion)
        {
            using (PeticionBD pr = new PeticionBD(Motor))
            {
                return pr.Seleccionar(CodPeticion);
            }
        }

        public DataTable SeleccionarReporte(string CodReporte)
        {
            string tipoReporte = Motor.LeerConfiguracion(1226, "");
            // Quotes each configured type for an SQL list. For example, a setting of "A, B"
            // becomes "'A', 'B'".
            string tipos = string.Join(", ", tipoReporte.Split(',').Select(s => "'" + s.Trim() + "'"));
            using (ReporteBD rb = new ReporteBD(Motor))
            {
                return rb.ReportePublicar(CodReporte.ToString(), tipos);
            }
        }
        public string XmlPeticionValue(long CodPeticion)
        {
            PeticionBD prcBD = new PeticionBD(Motor);
            return prcBD.ParamXML(CodPeticion);
        }

        public string XmlValue(string xmlData, string CodValue)
        {
            XDocument xdoc = XDocument.Parse(xmlData);
            // Returns null when no Param has a matching Cod, or when the match has no Valor
            // element.
            XElement paramElement = xdoc.Descendants("Param").FirstOrDefault(p => (string)p.Element("Cod") == CodValue);
            string valorParam = paramElement?.Element("Valor")?.Value;
            return valorParam;
        }

        private string NumeroDocumentoxVinculacion(long CodPeticion, Object CodReporte)
        {
            DataTable seleccionarReporte = SeleccionarReporte(CodReporte.ToString());
            string valorParamXML = XmlPeticionValue(CodPeticion);
            // The third column of the first publish row holds the parameter code whose value is
            // the linkage number.
            string NumeroVinculacion = XmlValue(valorParamXML, seleccionarReporte.AsEnumerable().Select(r => r[2]).FirstOrDefault().ToString());
            // Single quotes in the value are doubled. A missing number is searched as an empty
            // string.
            object numeroDocumento = Motor.LeerEscalar("SELECT e.CODEMPLEADO FROM VINCULACION_TPP v INNER JOIN EMPLEADO_TPP e on e.CODEMPLEADO = v.CODEMPLEADO WHERE v.NumVinculacion='" + (NumeroVinculacion ?? string.Empty).Replace("'", "''") + "'", "");
            return numeroDocumento.ToString();
        }

        public void InsertarPeticionEL(long CodPeticion, Object CodReporte)
        {
            string NumeroDocumento = NumeroDocumentoxVinculacion(CodPeticion, CodReporte);

            PeticionBD petEL = new PeticionBD(Motor);
            petEL.InsertarPeticionEL(CodPeticion, NumeroDocumento);
        }

        public string SelecPeticionEL(long CodPeticion)
        {
            // Reads CodPeticion from PETICIONREP_TTL, filtered by the given request id.
            object CodPet = Motor.LeerEscalar("CodPeticion", "PETICIONREP_TTL", string.Format("CodPeticion={0}", CodPeticion), "");
            return CodPet.ToString();
        }

    }
}
