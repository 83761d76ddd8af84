/*
 * Stores an uploaded RUAF annex file in the NAS repository under a timestamped name, then queues a
 * background "ProcesoReporteRUAF" job that will process it. The job's settings (annex number,
 * stored file name, date range) go as positional typed parameters, serialized to JSON. List and
 * document lookups go to the database helper, which Dispose releases.
 */
using FendaNo.BD.FM;
using FendaNo.Comun;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.FM;
using FendaNo.Proceso.HG.TO;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace FendaNo.Proceso.FM
{
    public class ReporteRUAFArchivoPrc : BasePrc, IDisposable
    {
        private ReporteRUAFArchivoBD _reporteRUAFArchivoBD;
        private readonly Settings_M _settings;

        public ReporteRUAFArchivoPrc(BD.Motor motor) : base(motor)
        {
            _reporteRUAFArchivoBD = new ReporteRUAFArchivoBD(motor);
        }

        public void Dispose()
        {
            _reporteRUAFArchivoBD?.Dispose();
        }

        public async Task<IEnumerable<T>> ObtenerListaAsync<T>() where T : class
        {
            return await _reporteRUAFArchivoBD.ObtenerListaAsync<T>();
        }

        public async Task CrearProcesoAnexo(IFormFile reporteArchivo, DateTime fechaInicio, DateTime fechaFin, decimal anexo)
        {
            // Turning backslashes into slashes lets Path.GetFileName strip a Windows-style client
            // path on any server OS.
            string nombreOriginal = Path.GetFileName(reporteArchivo.FileName.Replace('\\', '/'));
            string[] nombreArchivoBase = nombreOriginal.Split('.');
            string ext = nombreArchivoBase[nombreArchivoBase.Length - 1];
            // The name keeps the text before the first dot and the last extension, so "a.b.txt"
            // becomes "a_<timestamp>.txt". A name with no dot uses the whole name as its
            // extension.
            string nombreArchivo = $"{nombreArchivoBase[0]}_{DateTime.Now.ToString("yyyyMMddHHmmss")}.{ext}";

            RepositorioNASPrc repositorioNasPrc = new RepositorioNASPrc(Motor);
            // The file goes to the "AnexoRUAF" area before the job is queued, so the job can find
            // it by the name sent below.
            repositorioNasPrc.CargarDocumento("AnexoRUAF", ConvertirIFormFileAStrem(reporteArchivo), nombreArchivo);

            var parametros = new List<FendaNo.Modelo.ProcesoFMParametro>();

            parametros.Add(new FendaNo.Modelo.ProcesoFMParametro()
            {
                Posicion = 0,
                Tipo = "N",
                Valor = anexo.ToString("#0")
            });
            parametros.Add(new FendaNo.Modelo.ProcesoFMParametro()
            {
                Posicion = 1,
                Tipo = "C",
                Valor = nombreArchivo
            });
            parametros.Add(new FendaNo.Modelo.ProcesoFMParametro()
            {
                Posicion = 2,
                Tipo = "F",
                Valor = fechaInicio.ToString("yyyyMMdd")
            });
            parametros.Add(new FendaNo.Modelo.ProcesoFMParametro()
            {
                Posicion = 3,
                Tipo = "F",
                Valor = fechaFin.ToString("yyyyMMdd")
            });

            FendaNo.Modelo.ProcesoFM procesoFM = new ProcesoFM()
            {
                Parametros = parametros,
                Clase = "ReporteRuafPrc"
            };

            Proceso_MH proceso = new Proceso_MH()
            {
                PROCESO = "ProcesoReporteRUAF",
                PARAMXML = JsonConvert.SerializeObject(procesoFM)
            };

            AH.ProcesoPrc procesoPrc = new AH.ProcesoPrc(Motor);
            decimal codProceso = await procesoPrc.InsertarPFM(proceso);
        }

        public async Task<List<ProcesoAnexoDoc_MFM>> ObtenerProcesoAnexoDoc(decimal? codProceso, string tipoAnexo)
        {
            return await _reporteRUAFArchivoBD.ObtenerProcesoAnexoDoc(codProceso, tipoAnexo);
        }

        private Stream ConvertirIFormFileAStrem(IFormFile archivo)
        {
            // The whole upload is buffered in memory.
            MemoryStream dataStream = new MemoryStream();
            archivo.CopyTo(dataStream);
            // Rewinding the stream lets the NAS upload read it from the start; otherwise it would
            // begin at the end and read nothing.
            dataStream.Position = 0;
            return dataStream;
        }
    }
}
