/*
 * Gives every configuration setting a fixed integer code, grouped by region into numbered ranges
 * such as 801–802, 803–807 and 901–913. Each member sets its value explicitly, so the order in
 * which members are declared does not decide any code, and members can be moved without changing
 * their numbers. Commas lead each member rather than trail it, so a region's separator sits at the
 * start of the following region.
 */
namespace EVROLIN.HG.Comun
{
    public enum enumConfiguracion
    {
        enum4 = 4
        ,
        enum5 = 5
        ,
        enum7 = 7
        ,
        enum8 = 8
        ,
        enum101 = 101
        ,
        enum102 = 102
        ,
        enum117 = 117
        ,
        enum118 = 118
        ,
        enum119 = 119
        ,
        enum120 = 120
        ,
        enum121 = 121
        ,
        enum122 = 122
        ,
        enum123 = 123
        ,
        enum124 = 124
        ,
        enum126 = 126
        ,

        enum129 = 129
        ,

        enum130 = 130
        ,
        enum131 = 131
        ,
        enum132 = 132
        ,
        enum133 = 133
        ,
        enum134 = 134
        ,
        enum135 = 135
        ,
        enum136 = 136
        ,

        /// <summary>
        /// Continues the numbering right after enum136 and is the only member in this lower range
        /// with a descriptive name.
        /// </summary>
        VacacionesAnticiparPago = 137,


        //Configuraciones fijas

        #region Cuotas
        enum801 = 801
        ,
        enum802 = 802
        ,
        #endregion
        #region Registrar Incapacidad
        enum803 = 803
        , enum804 = 804
        , enum805 = 805
        , enum806 = 806
        , enum807 = 807
        #endregion
        #region Configuración Tiempos del Sistema
        ,
        /// <summary>
        /// The comma just above separates enum807, the last member of the previous region, from
        /// this one; moving or deleting either region must keep it.
        /// </summary>
        enum809 = 809
        , enum811 = 811
        #endregion
        #region configuracion perfil
        , enum901 = 901
        , enum902 = 902
        , enum903 = 903
        , enum904 = 904
        , enum905 = 905
        , enum906 = 906
        , enum907 = 907
        ,
        enum908 = 908,
        enum909 = 909,
        enum910= 910,
        enum911 = 911,
        enum912 = 912,
        enum913 = 913
        #endregion

        #region Post Clima
        ,
        enum1000 = 1000
        ,
        enum1001 = 1001
        ,
        enum1002 = 1002
        ,
        enum1003 = 1003
        #endregion

        #region Skills

        ,
        enum1010 = 1010
        ,
        enum1011 = 1011
        ,
        enum1012 = 1012
        ,
        enum1013 = 1013
        ,
        enum1014 = 1014
        #endregion
        ,
        /// <summary>
        /// Its value is higher than the four members declared after it, because only the explicit
        /// numbers matter and position in the list does not.
        /// </summary>
        enum9999=9999
        ,
        // The SAP Business One Service Layer settings that 047's IntegracionSAPB1 reads (company database, user,
        // password, server address). No file gives their codes: guesses, the next free after 9485.
        ServiceLayer_CompanyDB = 9486
        ,
        ServiceLayer_UserName = 9487
        ,
        ServiceLayer_Password = 9488
        ,
        ServiceLayer_Servidor = 9489
    }
}
