/*
 * Queues requests in the petition store through PeticionBD. InsertarAFM stamps a caller-built
 * request with a fixed type, initial state, owner, FM connection and weight before inserting it.
 * InsertarPeticionReporte looks up a report on a given connection, builds an XML description of
 * its parameters and a readable request text, and inserts a "JR" request. Both return the code
 * PeticionBD assigns to the new row.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Proceso.Particular;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace FendaNo.Proceso.AH
{
    public class PeticionPrc : BasePrc
    {
        private readonly PeticionBD _peticionBD;

        public PeticionPrc(Motor motor) : base(motor)
        {
            _peticionBD = new PeticionBD(motor);
        }

        public async Task<decimal> InsertarAFM(Peticion_MH peticion)
        {
            // Any values the caller set for these fields are overwritten; fields such as PETICION
            // and PARAMXML still come from the caller.
            peticion.PETICIONTIPO = "AFM";
            peticion.USUARIO = Motor.Usuario;
            peticion.FECHA = DateTime.Now;
            peticion.ESTADO = "I";
            peticion.ESTADODESCRIPCION = "Iniciado";
            peticion.ESTADOFECHA = DateTime.Now;
            peticion.PROPIETARIO = "ND";
            peticion.CODCONEXION = Motor.Settings.FMCodConexion;
            peticion.PESO = 5;

            decimal codPeticion = await _peticionBD.Insertar(peticion);

            return codPeticion;
        }

        public async Task<List<PeticionItem>> CargarFiltro(PeticionFiltroViewModel peticionFiltro)
        {
            return await _peticionBD.CargarFiltro(peticionFiltro, Motor.Settings.FMCodConexion);
        }

        /// <summary>
        /// Resolves the connection tied to the prestación and delegates to the overload that takes
        /// a connection code.
        /// </summary>
        public async Task<decimal> InsertarPeticionReporte(decimal codPrestacionEconomica, decimal codReporte, Dictionary<decimal, string> parametros)
        {
            Conexion_MH conexion = Conexion.ObtenerConexionXPrestacion(Motor, codPrestacionEconomica);

            return await InsertarPeticionReporte(conexion.CODCONEXION, codReporte, parametros);
        }

        public async Task<decimal> InsertarPeticionReporte(string codConexion, decimal codReporte, Dictionary<decimal, string> parametros)
        {
            string cadenaConexion = Conexion.ObtenerCadenaConexionXConexion(Motor, codConexion);

            Reporte_MH reporte = await _peticionBD.SeleccionarReporte(cadenaConexion, codReporte);

            if (reporte == null)
                throw new ApplicationException($"No existe el reporte con código {codReporte}");

            #region Peticion XML

            XElement elementReporte = new XElement("PeticionReporte",
            new XElement("CodReporte", reporte.CODREPORTE),
            new XElement("Formato", "PDF"));

            #region Parametros
            List<ParametroReporte_M> parametroTipo = await _peticionBD.SeleccionarParametroConTipo(cadenaConexion, reporte.CODREPORTE);
            string parametroCadena = "";
            // Every parameter the report defines is included; a value missing from parametros
            // becomes an empty string, and dictionary keys the report does not define are ignored.
            if (parametroTipo != null && parametroTipo.Any())
            {
                var parametro = parametroTipo.Select(x => new
                {
                    CodParametro = x.Parametro.CODPARAMETRO,
                    TipoDato = x.ParametroTipo.TIPODATO,
                    Valor = parametros.ContainsKey(x.Parametro.CODPARAMETRO) ? parametros[x.Parametro.CODPARAMETRO] : ""
                });

                elementReporte.Add(new XElement("Params",
                    parametro.OrderBy(o => o.CodParametro).Select(o =>
                        new XElement("Param",
                            new XElement("Cod", o.CodParametro),
                            new XElement("Valor", o.Valor),
                            new XElement("TipoDato", o.TipoDato)))));

                // Construir la cadena de parámetros en el orden correcto
                var parametroLista = parametro.OrderBy(a => a.CodParametro).Select(a => a.Valor);
                // With parameters 1 and 2 defined and parametros holding only {2: "X"}, the XML
                // carries an empty Valor for 1 and parametroCadena is ",X", so the request text
                // reads "REPORTE (,X)" for a report named REPORTE.
                parametroCadena = string.Join(",", parametroLista.ToArray());
            }
            #endregion

            XDocument xPeticion = new XDocument(new XDeclaration("1.0", "utf-16", null), elementReporte);
            var writer = new StringWriter();
            XmlTextWriter xmlWriter = new XmlTextWriter(writer);
            xPeticion.WriteTo(xmlWriter);

            // The declaration's encoding label is rewritten to ISO-8859-1, and every double quote
            // in the whole text, attribute delimiters and parameter values alike, becomes a single
            // quote.
            string paramXML = writer.ToString().Replace(@"utf-16", @"ISO-8859-1").Replace("\"", "'");

            #endregion

            string peticion = $"{reporte.REPORTE} ({parametroCadena})";

            // The weight comes from the report's PESO rather than the fixed 5 used by InsertarAFM.
            Peticion_MH peticionModelo = new Peticion_MH
            {
                PETICION = peticion,
                USUARIO = Motor.Usuario,
                PETICIONTIPO = "JR",
                PARAMXML = paramXML,
                ESTADO = "I",
                ESTADODESCRIPCION = "Iniciado",
                PROPIETARIO = "ND",
                CODCONEXION = codConexion,
                PESO = reporte.PESO,
                CODREPORTE = reporte.CODREPORTE,
                FECHA = DateTime.Now
            };

            decimal codPeticion = await _peticionBD.Insertar(peticionModelo);

            return codPeticion;
        }
    }
}
