/*
 * Keeps stored ad-hoc queries, each a name plus query text, and queues a request to produce a file
 * from one of them. Reads, inserts, updates and deletes go through a GestorConsultaBD built once
 * per instance on the caller's Motor. Insert and update first pass the text through
 * ValidarConsulta, which rejects statements containing write or schema keywords and strips
 * trailing semicolons. GenerarArchivo stores nothing itself: it hands a request naming the query
 * code to PeticionPrc.InsertarAFM.
 */
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.Particular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace FendaNo.Proceso.AH
{
    public class GestorConsultaPrc : BasePrc
    {
        private readonly GestorConsultaBD _gestorConsultaBD;

        public GestorConsultaPrc(Motor motor) : base(motor)
        {
            _gestorConsultaBD = new GestorConsultaBD(motor);
        }

        public async Task<List<GestorConsulta_MFM>> CargarFiltro()
        {
            return await _gestorConsultaBD.CargarFiltro();
        }

        /// <summary>
        /// Copies only the name and query text into the view model and leaves the key out, so a
        /// caller that later uses this view model for Actualizar has to set CodGestorConsulta
        /// itself.
        /// </summary>
        public async Task<GestorConsultaEditarViewModel> SeleccionarParaView(GestorConsulta_MFM modelo)
        {
            GestorConsulta_MFM modeloActual = await _gestorConsultaBD.Seleccionar(modelo);

            GestorConsultaEditarViewModel modeloView = new GestorConsultaEditarViewModel
            {
                Nombre = modeloActual.NOMBRE,
                Consulta = modeloActual.CONSULTA
            };

            return modeloView;
        }

        public async Task Insertar(GestorConsultaEditarViewModel modeloView)
        {
            // Validation runs before the model is built, so a rejected query throws and nothing
            // reaches the database; the view model's Consulta is also overwritten with the trimmed
            // text.
            modeloView.Consulta = ValidarConsulta(modeloView.Consulta);

            GestorConsulta_MFM modelo = new GestorConsulta_MFM
            {
                NOMBRE = modeloView.Nombre,
                CONSULTA = modeloView.Consulta
            };

            await _gestorConsultaBD.Insertar(modelo);
        }

        public async Task Actualizar(GestorConsultaEditarViewModel modeloView)
        {
            modeloView.Consulta = ValidarConsulta(modeloView.Consulta);

            GestorConsulta_MFM modelo = new GestorConsulta_MFM
            {
                CODGESTORCONSULTA = modeloView.CodGestorConsulta,
                NOMBRE = modeloView.Nombre,
                CONSULTA = modeloView.Consulta
            };

            await _gestorConsultaBD.Actualizar(modelo);
        }

        /// <summary>
        /// The single parameter is the query code as a numeric ("N") value at position 0; the
        /// JSON-serialized PeticionFM goes into PARAMXML, and the code returned by InsertarAFM is
        /// discarded.
        /// </summary>
        public async Task GenerarArchivo(decimal codGestorConsulta)
        {
            List<PeticionFMParametro> parametros = new List<PeticionFMParametro>();
            parametros.Add(new PeticionFMParametro
            {
                Posicion = 0,
                Tipo = "N",
                Valor = codGestorConsulta.ToString()
            });

            PeticionFM peticionFM = new PeticionFM
            {
                Parametros = parametros,
                CterEspeciales = true,
                ArchivoBase = false,
                Clase = "GestorConsultaArchivoPrc"
            };

            Peticion_MH peticion = new Peticion_MH
            {
                PETICION = $"GestorConsultaArchivoPrc({codGestorConsulta})",
                PARAMXML = JsonConvert.SerializeObject(peticionFM)
            };

            PeticionPrc peticionPrc = new PeticionPrc(Motor);
            await peticionPrc.InsertarAFM(peticion);
        }

        private string ValidarConsulta(string consulta)
        {
            // Every whitespace character becomes a space before matching, so a keyword followed by
            // a tab or newline, as in "DROP\nTABLE", still hits the "DROP " check; uppercasing
            // makes the match case-insensitive.
            string consultaMayuscula = Regex.Replace(consulta.ToUpperInvariant(), @"\s", " ");

            if (consultaMayuscula.Contains("INSERT ") ||
                consultaMayuscula.Contains("UPDATE ") ||
                consultaMayuscula.Contains("DELETE ") ||
                consultaMayuscula.Contains("CREATE ") ||
                consultaMayuscula.Contains("DROP ") ||
                consultaMayuscula.Contains("ALTER ") ||
                consultaMayuscula.Contains("EXEC ") ||
                consultaMayuscula.Contains("EXECUTE ") ||
                consultaMayuscula.Contains("TRUNCATE ") ||
                consultaMayuscula.Contains("MERGE "))
            {
                throw new ApplicationException("No es posible crear la consulta. Se encontraron palabras reservadas que no son admitidas");
            }

            // The original casing is returned, not the uppercased copy, with all trailing
            // semicolons removed: "select * from t;;" becomes "select * from t".
            return consulta.TrimEnd(';');
        }

        public async Task Eliminar(GestorConsulta_MFM modelo)
        {
            await _gestorConsultaBD.Eliminar(modelo);
        }
    }
}
