/*
 * Holds two application-wide string values; the second is built once by inserting the platform
 * newline wherever its format text has the {0} placeholder.
 */
using System;
using System.Windows;
using RenriRio.Properties;

namespace RenriRio
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {

        #region ==================================== ATTRIBUTES ====================================

        public static readonly string mBlank = "_";
        /// <summary>
        /// Both {0} placeholders in the format text receive Environment.NewLine, so the text breaks
        /// in two places.
        /// </summary>
        public static readonly string mOnlyOneActive = String.Format("Only one {0} can be active.{0}Please set this board as inactive and try again", Environment.NewLine);
        #endregion

    }
}
