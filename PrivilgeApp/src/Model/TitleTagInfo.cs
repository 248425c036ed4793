/*
 * Bindable model for one tab entry. Each property setter goes through SetProperty, which stores
 * the new value and raises PropertyChanged with the property's name only when the value differs
 * under the default equality comparer. TabManager.ConvertToTab fills the title, URL, section,
 * index, method and the two flags; the icon brushes, IsSelected and the three background values
 * are left at their initial values there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;

namespace Privilge.App.Model
{
    public class TitleTagInfo : INotifyPropertyChanged
    {

        private Brush normalIcon;
         
        private Brush mouseEnterIcon;

        private string menuTitle;

        private string isSelected;

        private int index;

        private string url;

        private string section;

        private bool accept_Token;

        private bool accept_MachineInfo;

        private string parameter_method;
         
        /// <summary>
        /// The three background values start at 0.0, 0.03 and 0.08 and keep these until a setter
        /// changes them.
        /// </summary>
        private double bgdDefault = 0.0;
         
        

        public double BgdDefault
        {
            get { return bgdDefault; }
            set
            {
                SetProperty(ref bgdDefault, value, "BgdDefault");
             
            }
        }

        private double bgdMouseOver = 0.03;

        public double BgdMouseOver
        {
            get { return bgdMouseOver; }
            set
            {
                SetProperty(ref bgdMouseOver, value, "BgdMouseOver");
               
            }
        }
        private double bgdIsSelect = 0.08;

        public double BgdIsSelect
        {
            get { return bgdIsSelect; }
            set
            {
                SetProperty(ref bgdIsSelect, value, "BgdIsSelect");
              
            }
        }
        
     



        public Brush NormalIcon
        {
            get
            {
                return this.normalIcon;
            }

            set
            {
                SetProperty(ref normalIcon, value, "NormalIcon");              
            }
        }
        
        public Brush MouseEnterIcon
        {
            get
            {
                return this.mouseEnterIcon;
            }

            set
            {
                SetProperty(ref mouseEnterIcon, value, "MouseEnterIcon");               
            }
        }

        public string MenuTitle
        {
            get
            {
                return this.menuTitle;
            }

            set
            {
                SetProperty(ref this.menuTitle, value, "MenuTitle");                
            }
        }



        public string IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                SetProperty(ref this.isSelected, value, "IsSelected");
            }
        }

        public string Parameter_method
        {
            get
            {
                return this.parameter_method;
            }

            set
            {
                SetProperty(ref parameter_method, value, "Parameter_method");
            }
        }

        /// <summary>
        /// True only when the source text was "yes" in any letter case, as set by ConvertToTab.
        /// </summary>
        public bool Accept_MachineInfo
        {
            get
            {
                return this.accept_MachineInfo;
            }

            set
            {
                SetProperty(ref accept_MachineInfo, value, "Accept_MachineInfo");
            }
        }

        public bool Accept_Token
        {
            get
            {
                return this.accept_Token;
            }

            set
            {
                SetProperty(ref accept_Token, value, "Accept_Token");
            }
        }

        public string Section
        {
            get
            {
                return this.section;
            }

            set
            {
                SetProperty(ref section, value, "Section");
            }
        }

        /// <summary>
        /// TabManager.Sort orders entries by this value ascending, keeping equal values in their
        /// original order.
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }

            set
            {
                SetProperty(ref index, value, "Index");
            }
        }

        public string Url
        {
            get
            {
                return this.url;
            }

            set
            {
                SetProperty(ref url, value, "Url");
            }
        }

        /// <summary>
        /// For example, setting Index from 2 to 2 raises nothing, while 2 to 5 stores 5 and raises
        /// "Index". The name passed must match the property exactly, since listeners receive only
        /// that string.
        /// </summary>
        protected void SetProperty<T>(ref T item, T value, string propertyName)
        {
            if (!EqualityComparer<T>.Default.Equals(item, value))
            {
                item = value;
                RaisePropertyChanged(propertyName);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The handler is copied to a local first, so an unsubscribe between the null check and the
        /// call cannot leave a null delegate to invoke.
        /// </summary>
        void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
