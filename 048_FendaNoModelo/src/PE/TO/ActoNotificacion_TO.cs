/*
 * Gathers an act notification into one object: ActoNotif_M_TO has the columns of the per-type act
 * notification rows with a single CodActo, adds the state text, and nests the petition file and
 * edict file objects.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE.TO
{
    public class ActoNotif_M_TO
    {
        public decimal CodPrestacion { get; set; }
        public decimal CodActo { get; set; }
        public decimal CodActoNotifEstado { get; set; }
        public string ActoNotifEstado { get; set; }
        /// <summary>
        /// FechaCreacion is nullable here, unlike FECHACREACION in the per-type rows, so copying a
        /// row into this type always compiles while copying back needs a null check.
        /// </summary>
        public DateTime? FechaCreacion { get; set; }
        public DateTime? FechaNotificacion { get; set; }
        public DateTime? FechaHoraAceptaTermino { get; set; }
        public string ActivarEdicto { get; set; }
        public DateTime? FechaFijacion { get; set; }
        public DateTime? FechaDesfijacion { get; set; }
        public decimal? CodPeticion { get; set; }
        public string EdictoOriginal { get; set; }
        public string EdictoArchivo { get; set; }
        public string EdictoRuta { get; set; }
        /// <summary>
        /// Both nested objects start as empty instances, so their properties can be read without a
        /// null check unless a caller replaces them with null.
        /// </summary>
        public ActoNotifArchivo_M_TO ArchivoPeticion { get; set; } = new ActoNotifArchivo_M_TO();
        public EdictoArchivo_M_TO ArchivoEdicto { get; set; } = new EdictoArchivo_M_TO();
    }

    public class ActoNotifArchivo_M_TO
    {
        public decimal? CodPeticion { get; set; }
        public string Peticion { get; set; }
        public string Estado { get; set; }
        public string Archivo { get; set; }
        public byte[] ArchivoByte { get; set; }
    }

    public class EdictoArchivo_M_TO
    {
        public decimal? CodPrestacion { get; set; }
        public decimal? CodActo { get; set; }
        public string NombreOriginal { get; set; }
        public string NombreArchivo { get; set; }
        public string Ruta { get; set; }
        public string Existe { get; set; }
        public string PrestacionCarpeta { get; set; }
    }
}
