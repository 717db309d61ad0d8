using System;
using System.Configuration;
using System.Windows;

namespace drugprice
{
    /// <summary>
    /// Applies one correction batch per button to the database that App.config names.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void HosoYakka_Click(object sender, RoutedEventArgs e) { Apply("HosoYakka", HosoYakka.sql); }
        private void TaniYakka_Click(object sender, RoutedEventArgs e) { Apply("TaniYakka", TaniYakka.sql); }
        private void YoryoPill_Click(object sender, RoutedEventArgs e) { Apply("YoryoPill", YoryoPill.sql); }
        private void YoryoHari_Click(object sender, RoutedEventArgs e) { Apply("YoryoHari", YoryoHari.sql); }
        private void YoryoOther_Click(object sender, RoutedEventArgs e) { Apply("YoryoOther", YoryoOther.sql); }

        /// <summary>
        /// Runs the batch and shows how many rows it updated; an error is shown and the window stays.
        /// </summary>
        private void Apply(string name, string sql)
        {
            try
            {
                string connectionString = ConfigurationManager.ConnectionStrings["yakuzai"].ConnectionString;
                Result.Text = name + ": " + SqlExecutor.Execute(connectionString, sql) + " rows updated";
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, name);
            }
        }
    }
}
