using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EVROLIN.HG.BD;
using EvbeLio.HG.Modelo;

namespace EVROLIN.HG.Proceso
{
    /// <summary>
    /// Documentos digitales de una funcionalidad (DATODIGITAL_TH), guardados por referencia: el JSON
    /// {"Func":"..","Param1":"..",...} que identifica el registro de la pantalla que los pide.
    /// Lo usan DatoDigitalController (HG) y DatoDigitalELController (EL).
    /// </summary>
    public class DatoDigitalPrc : BasePrc
    {
        private DatoDigitalBD _datoDigitalBD;

        public DatoDigitalPrc(Motor MotorBD) : base(MotorBD)
        {
            _datoDigitalBD = new DatoDigitalBD(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _datoDigitalBD.Dispose();
            }
            _datoDigitalBD = null;
            base.Dispose(disposing);
        }

        public async Task<List<DatoDigitalDocumento>> CargarListaAsync(decimal codFuncionalidad, string referencia)
        {
            return await _datoDigitalBD.CargarListaAsync(codFuncionalidad, referencia);
        }

        public async Task<List<DatoDigitalDocumento>> CargarLista3Async(decimal codFuncionalidad, decimal codMotivo, string referencia)
        {
            return await _datoDigitalBD.CargarLista3Async(codFuncionalidad, codMotivo, referencia);
        }

        /// <summary>
        /// Arma la referencia con los parametros que traen valor, en el orden en que llegan, como la arma
        /// ProgramacionHorasDetPrc.GuardarDocumentos: {"Func":"7","Param1":"10","Param2":"20"}.
        /// </summary>
        public async Task<DatoDigitalViewModel> CargarDatoDigitalAsync(decimal codFuncionalidad, string[] parametros)
        {
            return await CargarDatoDigitalReferenciaAsync(codFuncionalidad, ArmarReferencia(codFuncionalidad, parametros));
        }

        public async Task<DatoDigitalViewModel> CargarDatoDigitalReferenciaAsync(decimal codFuncionalidad, string referencia)
        {
            return new DatoDigitalViewModel
            {
                CodFuncionalidad = codFuncionalidad,
                Referencia = referencia,
                DatoDigitalDocumentoLista = await _datoDigitalBD.CargarListaAsync(codFuncionalidad, referencia)
            };
        }

        public static string ArmarReferencia(decimal codFuncionalidad, string[] parametros)
        {
            string referencia = "{\"Func\":\"" + codFuncionalidad.ToString() + "\"";
            for (int i = 0; i < parametros.Length; i++)
            {
                if (!string.IsNullOrEmpty(parametros[i]))
                    referencia += ",\"Param" + (i + 1).ToString() + "\":\"" + parametros[i] + "\"";
            }
            return referencia + "}";
        }

        /// <summary>
        /// Guarda los archivos subidos: el que ya esta guardado con su CodDatoDigital para la funcionalidad y la
        /// referencia se reemplaza (conserva cumple y observaciones), los demas se insertan.
        /// </summary>
        public async Task EditarListaAsync(DatoDigitalViewModel datoDigital, List<DatoDigitalItem> datoDigitalLista)
        {
            List<DatoDigital_MH> guardados = await _datoDigitalBD.CargarListaDatoDigitalAsync(datoDigital.CodFuncionalidad, datoDigital.Referencia);
            foreach (DatoDigitalItem item in datoDigitalLista)
            {
                DatoDigital_MH modelo = guardados.FirstOrDefault(x => x.CODDATODIGITAL == item.CodDatoDigital);
                bool esNuevo = modelo == null;
                if (esNuevo)
                {
                    modelo = new DatoDigital_MH
                    {
                        CODFUNCIONALIDAD = datoDigital.CodFuncionalidad,
                        REFERENCIA = datoDigital.Referencia,
                        CUMPLE = item.Cumple,
                        OBSERVACIONES = item.Observaciones
                    };
                }
                modelo.NOMBRE = item.Nombre;
                modelo.NUEVONOMBRE = ObtenerNuevoNombreArchivo(item.Nombre, datoDigital.CodFuncionalidad, item.CodTipoDatoDigital);
                modelo.ARCHIVO = LeerArchivo(item.Archivo);

                if (esNuevo)
                    await _datoDigitalBD.InsertarAsync(modelo);
                else
                    await _datoDigitalBD.ActualizarAsync(modelo);
            }
        }

        /// <summary>
        /// Marca si cada documento guardado cumple y sus observaciones. Las llaves son las del formulario sin su
        /// prefijo (dds-, ddo-): CodDatoDigital, o CodDatoDigital-CodTipoDatoDigital. Un documento que aun no esta
        /// guardado no tiene que marcar.
        /// </summary>
        public async Task EditarListaCumpleAsync(DatoDigitalViewModel datoDigital, Dictionary<string, string> listCumple, Dictionary<string, string> listObservacion)
        {
            List<DatoDigital_MH> guardados = await _datoDigitalBD.CargarListaDatoDigitalAsync(datoDigital.CodFuncionalidad, datoDigital.Referencia);
            foreach (string llave in listCumple.Keys.Union(listObservacion.Keys))
            {
                decimal codDatoDigital = Convert.ToDecimal(llave.Split('-')[0]);
                DatoDigital_MH modelo = guardados.FirstOrDefault(x => x.CODDATODIGITAL == codDatoDigital);
                if (modelo == null) continue;

                if (listCumple.ContainsKey(llave)) modelo.CUMPLE = listCumple[llave];
                if (listObservacion.ContainsKey(llave)) modelo.OBSERVACIONES = listObservacion[llave];
                await _datoDigitalBD.ActualizarAsync(modelo);
            }
        }

        public async Task EliminarAsync(decimal codDatoDigital)
        {
            await _datoDigitalBD.EliminarAsync(codDatoDigital);
        }

        public async Task<Funcionalidad_MH> CargarDataFuncionalidadAsync(decimal codFuncionalidad)
        {
            return await _datoDigitalBD.ObtenerPorCodFuncionalidad(codFuncionalidad);
        }

        /// <summary>
        /// Nombre con que queda guardado el archivo, con la funcionalidad y el tipo de dato digital, como
        /// EscalamientoDocumentoPrc.ObtenerNuevoNombreArchivo: "acta.pdf" con 7 y 3 da "DD-7-TD3.pdf".
        /// </summary>
        public string ObtenerNuevoNombreArchivo(string nombreActual, decimal codFuncionalidad, decimal codTipoDatoDigital)
        {
            string[] nombreArchivo = nombreActual.Split('.');
            string extension = nombreArchivo[nombreArchivo.Length - 1];
            return string.Format("DD-{0}-TD{1}.{2}", codFuncionalidad, codTipoDatoDigital, extension);
        }

        private static byte[] LeerArchivo(Stream archivo)
        {
            using (MemoryStream memoria = new MemoryStream())
            {
                archivo.CopyTo(memoria);
                return memoria.ToArray();
            }
        }
    }
}
