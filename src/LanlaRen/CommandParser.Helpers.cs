using System;
using System.Linq;
using System.Net.Sockets;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Galritra;
using Galritra.Data;
using Galritra.Objects;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Win32;
using GalritraClassLib;
using GalritraClassLib.Properties;

namespace LanlaRen
{
    /// <summary>
    /// Command Parser class.
    /// </summary>
    public partial class CommandParser
    {
        #region Private Methods
		/// <summary>
		/// Turns an auto state var's channel name into a zero-based channel number, as a string.
		/// The order of the branches matters, because a name can match more than one test. A tail
		/// that is not a number makes int.Parse throw.
		/// </summary>
		private string GetChannelNumberFromSV( AutoStateVars SV )
		{
			string channelName = SV.ChannelName ;
			string channelNumber = string.Empty;

            //some auto SVs dont have a direct channel number in their name eg Left_Surr_Spk
            if (SV.ChannelName.Substring(SV.ChannelName.Length-3, 3).StartsWith("_") && channelName.IndexOf("Vca") == -1 && channelName.IndexOf("MuteGrp") == -1)
            {
                // The third character from the end is '_'. The last two digits, minus one, give
                // the number, e.g. "Left_Surr_12" gives "11". Vca and MuteGrp names are left to
                // their own branches below.
                channelNumber = string.Format("{0}", (int.Parse(SV.ChannelName.Substring(SV.ChannelName.Length - 2, 2)) - 1));
            }
            else if( (channelName.IndexOf(Globals.STR_AudioDeviceName) != -1) || (channelName.IndexOf("Left") != -1))
            {
                channelNumber = "0";
            }
            else if (channelName.IndexOf("Right") != -1)
            {
                channelNumber = "1";
            }
            else if (channelName.IndexOf("Centre") != -1)
            {
                channelNumber = "2";
            }
            else if (channelName.IndexOf("Vca") != -1)
            {
                // Reads the text after the first underscore, e.g. "Vca_03" gives "2".
                channelNumber = string.Format("{0}", ( int.Parse( SV.ChannelName.Substring( SV.ChannelName.IndexOf("_") + 1 ) ) -1 ) );
            }
            else if (channelName.IndexOf("MuteGrp") != -1)
            {
                channelNumber = string.Format("{0}", (int.Parse(SV.ChannelName.Substring(SV.ChannelName.IndexOf("_") + 1)) - 1));
            }
            else if (channelName.Contains("MuteGroup"))
            {
                // If the XmlItem is 'MatfGetMuteGroupName', we need to get the group number from the Xml Tag 
                var groupnum = Convert.ToInt64(new string(SV.XmlTag.Where(c => Char.IsDigit(c)).ToArray()));
                // "MuteGroup" does not contain "MuteGrp", so it is handled separately. The number
                // comes from the digits in the XmlTag instead, e.g. a tag whose digits are "4"
                // gives "3".
                channelNumber = (groupnum - 1).ToString();
            }
            else
            {

                // The last three characters must be digits, e.g. "Input001" gives "0".
                channelNumber = string.Format("{0}", int.Parse(SV.ChannelName.Substring(SV.ChannelName.Length - 3, 3)) - 1); //calculation to change to zero based index
            }
		
			return channelNumber;
		}
		/// <summary>
		/// The trailing comma is trimmed first, so "1,2,3," gives three bytes, not four. An entry
		/// that TryParse rejects (empty, non-numeric, or above 255) is left as 0. Empty input gives
		/// a single 0.
		/// </summary>
		private byte[] ConvertChannelListtoArray(string channelList)
		{
			channelList = channelList.TrimEnd(',');
			string[] channels = channelList.Split(',');
			byte[] byteArray = new byte[channels.Length];
			int count = 0;
			foreach (string byteStr in channels)
			{
                byte.TryParse(byteStr, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out byteArray[count++]);
            }
			return byteArray;
		}
		/// <summary>
		/// convert a number to double that might have a comma of a point. depending on what language euro/ukenglish
		/// </summary>
		/// <param name="number"></param>
		/// <returns></returns>
		private double MultiCultureNumberConvert(string number)
	    {
		    double doubleNum =0d;
		    try
		    {
			
			    // Any comma selects the comma-decimal culture, so "1,5" and "1.5" both give 1.5.
			    // On a parse failure the error is logged and 0 is returned.
			    if (number.Contains(","))
				    doubleNum = double.Parse(number, System.Globalization.NumberStyles.Any, _commaDecimalSeparatorCulture);
			    else
				    doubleNum = double.Parse(number, System.Globalization.NumberStyles.Any, _dotDecimalSeparatorCulture);
		    }
		    catch (Exception ex)
		    {
				Logger.Write ( " ERROR converting number (" + number +") from client, message:" + ex.Message );
		    }
		    return doubleNum;
	    }
        #endregion

        static System.IO.DirectoryInfo systemDirectory = new System.IO.DirectoryInfo(Environment.SystemDirectory);
        /// <summary>
        /// Internal class for key of operation dictinoary, we move the collection/section iteration to the outer most loop and keep the path index constant,
        /// that way = better caching on the data files. 
        /// </summary>
        public class OperationKey
        {
            /// <summary>
            /// The fields are public and mutable. The comparer uses all seven, so a key must not
            /// change while it is stored in a dictionary.
            /// </summary>
            public string _module;
            public int _m_index;
            public string _section;
            public int _s_index;
            public string _unit;
            public int _u_index;
            public string _param;

            public OperationKey(string module, int m_index, string section, int s_index, string unit, int u_index, string param)
            {
                this._module = module;
                this._m_index = m_index;
                this._section = section;
                this._s_index = s_index;
                this._unit = unit;
                this._u_index = u_index;
                this._param = param;
            }
        }
        /// <summary>
        /// Compares two keys, for the dictionary used when handling SC commands.
        /// </summary>
        private class OperationEqualityComparer : IEqualityComparer<OperationKey>
        {
            /// <summary>
            /// Checks if two OperationKeys are equal
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public bool Equals(OperationKey x, OperationKey y)
            {
                // The non-short-circuit '&' checks every field but gives the same result as '&&'.
                // String '==' compares ordinally and is case-sensitive.
                return x._module == y._module &
                       x._m_index == y._m_index &
                       x._section == y._section &
                       x._s_index == y._s_index &
                       x._unit == y._unit &
                       x._u_index == y._u_index &
                       x._param == y._param;
            }
            /// <summary>
            /// Calculates the hash code
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public int GetHashCode(OperationKey obj)
            {
                // Section and unit are joined to their index without a separator, e.g. "A1"+2 and
                // "A"+12 both give "A12". That only causes a hash collision; Equals still tells
                // the keys apart.
                string key = obj._module + "|" + obj._m_index.ToString() + "|" + obj._section + obj._s_index.ToString() + "|" +
                             obj._unit + obj._u_index.ToString() + "|" + obj._param;
                return key.GetHashCode();
            }
        }
    }
}
