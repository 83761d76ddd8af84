/*
 * Stores uploaded documents and reads them back through a RepositorioNAS created with the Motor,
 * renaming each upload to the caller's chosen name while keeping its current extension.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.IO;

using FendaNo.Comun;
using FendaNo.Comun.Enums;
using FendaNo.BD.AH;
using FendaNo.BD;
using FendaNo.BD.FM;
using FendaNo.Modelo;
using FendaNo.Modelo.AH;
using Microsoft.AspNetCore.StaticFiles;
using ClosedXML.Excel;
using System.Dynamic;
using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Proceso.AH
{
    public class GestionDocumentoPrc : BasePrc
    {
        private readonly RepositorioNAS _repositorioNAS;

        public GestionDocumentoPrc(Motor motor) : base(motor)
        {
            _repositorioNAS = new RepositorioNAS(motor);
        }

        public void CargarDocumento(Stream stream, String ruta, String nombreActual, String nombreArchivo)
        {
            // A null stream makes the upload a no-op.
            if (stream != null)
            {

                // The extension is the text after the last dot: "acta.final.pdf" saved as "A1"
                // becomes "A1.pdf", while a name with no dot is used whole, so "informe" gives
                // "A1.informe".
                String[] data = nombreActual.Split('.');
                String tipo = data[data.Length - 1];

                nombreArchivo = nombreArchivo + "." + tipo;

                _repositorioNAS.CargarDocumento(ruta, stream, nombreArchivo);

            }
        }

        public Stream DescargarDocumento(String ruta, String nombreArchivo)
        {
            Stream archivo2 = _repositorioNAS.DescargarDocumento(ruta, nombreArchivo);

            return archivo2;
        }

    }
}
