/*
 * Loads the records tied to one prestación: its other documents, along with their file contents,
 * and its manual factors. CargarPreOtroDocumento wraps the document loader and returns any
 * exception as a message in the model's Error instead of throwing. CargarPreOtroDocumentoLista
 * queries the document rows, downloads each file from the NAS repository and builds an in-memory
 * file request for it. CargarFactorManualLista first resolves the prestación's entity, because the
 * factor query runs on that entity's connection string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using FendaNo.Comun;
using FendaNo.Modelo.PE;
using FendaNo.Modelo;
using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;


namespace FendaNo.Proceso.PE
{
    public class PrestacionPrc : BasePrc
    {
        private readonly FendaNo.BD.PE.PrestacionBD _prestacionBD;

        public PrestacionPrc(BD.Motor motor) : base(motor)
        {
            _prestacionBD = new BD.PE.PrestacionBD(motor);
        }

        public PreOtroDocumento_M CargarPreOtroDocumento(decimal codPrestacion)
        {
            var modelo = new PreOtroDocumento_M()
            {
                CodPrestacion = codPrestacion,
            };

            // On failure PreOtroDocumentoLista is left unset, so callers must check Error.
            try
            {
                modelo.PreOtroDocumentoLista = CargarPreOtroDocumentoLista(codPrestacion);
            }
            catch (Exception e)
            {
                var error = FendaNo.Comun.Util.ObtenerCadenaMensajeException(e);
                modelo.Error = error;
            }
            return modelo;
        }



        public List<PreOtroDocumentoItem_M> CargarPreOtroDocumentoLista(decimal codPrestacion)
        {
            var lista = _prestacionBD.CargarPreOtroDocumentoLista(codPrestacion);

            var repositorioNAS = new RepositorioNAS(Motor);
            // A null query result is looped as empty, but that null is still what gets returned.
            foreach (var item in lista ?? new List<PreOtroDocumentoItem_M>())
            {
                var stream = repositorioNAS.DescargarDocumento(item.PreOtroDocumento.RUTA, item.PreOtroDocumento.NOMBRE);

                item.PeticionArchivo = new PeticionArchivo_M();
                item.PeticionArchivo.CODPETICION = 0;
                // Everything before the first dot becomes PETICION and everything after the last
                // dot becomes FORMATO, so "a.b.pdf" gives "a" and "pdf", while a name with no dot
                // gives the whole name for both.
                item.PeticionArchivo.PETICION = item.PreOtroDocumento.NOMBREORIGINAL.Split('.')[0];
                item.PeticionArchivo.FORMATO = item.PreOtroDocumento.NOMBREORIGINAL.Split('.')[item.PreOtroDocumento.NOMBREORIGINAL.Split('.').Length - 1];
                item.PeticionArchivo.ESTADO = "T";

                // Buffers the whole downloaded file into a byte array.
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    item.PeticionArchivo.ARCHIVOBYTE = memoryStream.ToArray();
                }


                
            }

            return lista;
        }

        public List<PrestacionFactorManualItem_M> CargarFactorManualLista(decimal codPrestacion)
        {
            // Obtener la prestacion completa
            var prestacion = _prestacionBD.SeleccionarPrestacion(codPrestacion);

            // Obtener la entidad desde la prestacion
            var codEntidad = prestacion?.CODENTIDAD ?? throw new Exception("No se encontró la entidad de la prestación para cargar los factores manuales.");

            // Obtener la cadena de conexión de la entidad
            var cadenaConexion = FendaNo.Proceso.Particular.Conexion.ObtenerCadenaConexionXEntidad(Motor, codEntidad);

            // Obtener la lista de factores manuales
            var lista = _prestacionBD.CargarFactorManualLista(codPrestacion, cadenaConexion);
            return lista;
        }
    }
}
