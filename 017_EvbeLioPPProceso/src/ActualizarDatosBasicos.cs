/*
 * Holds the basic personal data of an affiliate or beneficiary as plain strings, and offers three
 * static factories that fill it. One factory copies its arguments as given. The other two read a
 * Novedad_M or a NovedadViewModel, translate the coded values (document type, sex, civil status,
 * disability type and grade) through AliasNumeroDetPrc.Homologar with a named table key, and copy
 * names and contact data directly. Both mapping factories leave the expedition date, expedition
 * place and scale grade null, and the relationship empty.
 */
using EvbeLio.FM.Modelo;
using EvbeLio.GE.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EVROLIN.HG.Proceso.ClienteHttp;
using EVROLIN.NTF.MD;
using System.Collections.Generic;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Every property is a string, so dates and city codes are stored already formatted, and the
    /// factories decide that format.
    /// </summary>
    public class ActualizarDatosBasicos        
    {
        
        public string AffiliateType { get; set; }        
        public string DocumentType { get; set; }        
        public string DocumentNumber { get; set; }        
        public string FirstName { get; set; }        
        public string SecondName { get; set; }        
        public string FirstLastName { get; set; }        
        public string SecondLastName { get; set;}        
        public string Gender { get; set; }        
        public string CivilStatusCode { get; set; }        
        public string BirthDate { get; set; }        
        public string CityBirth { get; set; }        
        public string DocumentExpeditionDate { get; set; }        
        public string DocumentExpeditionPlaceCode { get; set; }        
        public string ScaleGrade { get; set; }        
        public string Email { get; set; }        
        public string CellPhoneNumber { get; set; }        
        public string Phone { get; set; }        
        public string MilitaryCard { get; set; }        
        public string DisabilityType { get; set; }        
        public string DegreeDisability { get; set; }        
        public string Relationship { get; set; }

        /// <summary>
        /// Assigns each argument to the property of the same name with no checks or conversion, so
        /// nulls and empty strings pass straight through.
        /// </summary>
        public static ActualizarDatosBasicos AgregarBeneficiarioNovedad(string AffiliateType, string DocumentType, string DocumentNumber, 
            string FirstName, string SecondName, string FirstLastName, string SecondLastName, string Gender, string CivilStatusCode, 
            string BirthDate, string CityBirth, string DocumentExpeditionDate, string DocumentExpeditionPlaceCode, string ScaleGrade, 
            string Email, string CellPhoneNumber, string Phone, string MilitaryCard, string DisabilityType, string DegreeDisability, string Relationship            
            )
        {
            ActualizarDatosBasicos actualizarDatos = new ActualizarDatosBasicos()
            {
                AffiliateType = AffiliateType,
                DocumentType = DocumentType,
                DocumentNumber = DocumentNumber,
                FirstName = FirstName,
                SecondName = SecondName,
                FirstLastName = FirstLastName,
                SecondLastName = SecondLastName,
                Gender = Gender,
                CivilStatusCode = CivilStatusCode,
                BirthDate = BirthDate,
                CityBirth = CityBirth,
                DocumentExpeditionDate = DocumentExpeditionDate,
                DocumentExpeditionPlaceCode = DocumentExpeditionPlaceCode,
                ScaleGrade = ScaleGrade,
                Email = Email,
                CellPhoneNumber = CellPhoneNumber,
                Phone = Phone,
                MilitaryCard = MilitaryCard,
                DisabilityType = DisabilityType,
                DegreeDisability = DegreeDisability,
                Relationship = Relationship,                
            };

            return actualizarDatos;
        }


        /// <summary>
        /// Builds the record from a Novedad_M. codTipoAfiliado becomes AffiliateType through
        /// decimal.ToString, which keeps the value's scale: 2m reads "2" but 2.0m reads "2.0".
        /// claseLibretaMilitar is stored as the military card value.
        /// </summary>
        public static ActualizarDatosBasicos AgregarBeneficiarioNovedad(Novedad_M novedad, decimal codTipoAfiliado, string claseLibretaMilitar,
                                                    AliasNumeroDetPrc aliasNumeroDetPrc, DatosHosvital datosHosvital = null)
        {
            // Disability type code for which the grade is not homologated; a record with this code
            // gets a null DegreeDisability.
            int noValidaGradoDiscapacidad = 4;
            // BirthDate uses the dd/MM/yyyy pattern and stays null when FECHANACIMIENTO is null.
            // CityBirth is taken from the residence city code, not a birth city, and gets one
            // leading zero when its text is shorter than five characters: 5001 becomes "05001",
            // but 123 only becomes "0123". DisabilityType falls back to "101" when the code is
            // null, zero or negative. A null code is also not equal to 4, so DegreeDisability is
            // still homologated from CODGRADODISCAPACIDAD in that case.
            ActualizarDatosBasicos novedadDatosBasicos = new ActualizarDatosBasicos()
            {
                AffiliateType = codTipoAfiliado.ToString(),
                DocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedad.CODTIPODOCUMENTO.ToString()),
                DocumentNumber = novedad.NUMERODOCUMENTO.ToString(),
                FirstName = novedad.NOMBRE1,
                SecondName = novedad.NOMBRE2,
                FirstLastName = novedad.APELLIDO1,
                SecondLastName = novedad.APELLIDO2,
                //HOSGEN
                Gender = aliasNumeroDetPrc.Homologar("HOSGEN", novedad.CODSEXO),
                //HOSESTCIV
                CivilStatusCode = aliasNumeroDetPrc.Homologar("HOSESTCIV", novedad.CODESTADOCIVIL.ToString()),
                BirthDate = novedad.FECHANACIMIENTO?.ToString("dd/MM/yyyy"),
                CityBirth = novedad.CODCIUDADRESIDENCIA.ToString().Length >= 5 ? novedad.CODCIUDADRESIDENCIA.ToString() : "0" + novedad.CODCIUDADRESIDENCIA.ToString(),
                DocumentExpeditionDate = null,
                DocumentExpeditionPlaceCode = null,
                ScaleGrade = null,
                Email = novedad.EMAIL,
                CellPhoneNumber = novedad.CELULAR,
                Phone = novedad.TELEFONO,
                MilitaryCard = claseLibretaMilitar,
                //HOSTIPDIS
                DisabilityType = novedad.CODTIPODISCAPACIDAD.GetValueOrDefault() <= 0 ? "101" : aliasNumeroDetPrc.Homologar("HOSTIPDIS", novedad.CODTIPODISCAPACIDAD.Value.ToString()),
                DegreeDisability = novedad.CODTIPODISCAPACIDAD == noValidaGradoDiscapacidad ? null : aliasNumeroDetPrc.Homologar("HOSGRADIS", novedad.CODGRADODISCAPACIDAD.ToString()),
                Relationship = string.Empty,

            };
            return novedadDatosBasicos;
        }

        /// <summary>
        /// Builds the record from a NovedadViewModel, with four differences from the Novedad_M
        /// overload. The birth date comes from ToShortDateString, so its layout follows the current
        /// culture. The city comes from CODCIUDADNACIMIENTO with the same one-zero padding. The
        /// military card is always empty. DisabilityType is homologated for every code, with no
        /// "101" fallback. The grade is null only when CODTIPODISCAPACIDAD equals 4.
        /// </summary>
        public static ActualizarDatosBasicos AgregarBeneficiarioNovedad(EvbeLio.FM.Modelo.NovedadViewModel novedadBeneficiario,
                                                                        AliasNumeroDetPrc aliasNumeroDetPrc)
        {
            // Document type, sex and civil status use the same table keys as the Novedad_M
            // overload, so both overloads draw their codes from the same homologation tables.
            ActualizarDatosBasicos novedadDatosBasicos = new ActualizarDatosBasicos()
            {
                AffiliateType = novedadBeneficiario.CODTIPOAFILIADO.ToString(),
                DocumentType = aliasNumeroDetPrc.Homologar("HOSTIPDOC", novedadBeneficiario.TIPODOCUMENTO.ToString()),
                DocumentNumber = novedadBeneficiario.NUMERODOCUMENTO.ToString(),
                FirstName = novedadBeneficiario.NOMBRE1,
                SecondName = novedadBeneficiario.NOMBRE2,
                FirstLastName = novedadBeneficiario.APELLIDO1,
                SecondLastName = novedadBeneficiario.APELLIDO2,
                //HOSGEN
                Gender = aliasNumeroDetPrc.Homologar("HOSGEN", novedadBeneficiario.CODSEXO),
                //HOSESTCIV
                CivilStatusCode = aliasNumeroDetPrc.Homologar("HOSESTCIV", novedadBeneficiario.ESTADOCIVIL.ToString()),
                BirthDate = novedadBeneficiario.FECHANACIMIENTO.ToShortDateString(),
                CityBirth = novedadBeneficiario.CODCIUDADNACIMIENTO.ToString().Length >= 5 ? novedadBeneficiario.CODCIUDADNACIMIENTO.ToString() : "0" + novedadBeneficiario.CODCIUDADNACIMIENTO.ToString(),
                DocumentExpeditionDate = null,
                DocumentExpeditionPlaceCode = null,
                ScaleGrade = null,
                Email = novedadBeneficiario.EMAIL,
                CellPhoneNumber = novedadBeneficiario.CELULAR,
                Phone = novedadBeneficiario.TELEFONO,
                MilitaryCard = string.Empty,
                //HOSTIPDIS
                DisabilityType = aliasNumeroDetPrc.Homologar("HOSTIPDIS", novedadBeneficiario.CODTIPODISCAPACIDAD.ToString()),
                DegreeDisability = novedadBeneficiario.CODTIPODISCAPACIDAD == 4 ? null : aliasNumeroDetPrc.Homologar("HOSGRADIS", novedadBeneficiario.CODGRADODISCAPACIDAD.ToString()),
                Relationship = string.Empty,

            };
            return novedadDatosBasicos;
        }        
    }
}
