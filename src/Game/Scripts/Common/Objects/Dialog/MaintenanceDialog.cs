/*
 * Shows a maintenance notice whose body label holds a format template, which setDateText fills
 * with the start and end of the maintenance period. Open loads the prefab, fills in the text and
 * fades the dialog in, in that order, so the dates are in place when it appears.
 */
using UnityEngine;
using Framework.Common;
using Framework.Objects;
using Game.Scripts.Common.Global;
using Game.Scripts.Common.Data;
using System;
using Framework.Utils;

namespace Game.Scripts.Common.Objects.Dialog
{
    public class MaintenanceDialog : CommonDialog
    {
        public MaintenanceDialog()
        {
            
        }

        public void setDateText( System.DateTime start, System.DateTime end ) {
            
            // Nothing is written when no body label is assigned.
            if ( _labelBody ) {

                string dateStart = DateUtil.DateTimeToDateString( start, "MM-dd HH:mm" );
                string dateEnd = DateUtil.DateTimeToDateString( end, "MM-dd HH:mm" );
            
                // Each date string is split at the space into date and time, then the date is
                // split at the hyphen into month and day.
                string[] strArr0 = dateStart.Split( ' ' );
                string[] strArr1 = dateEnd.Split( ' ' );
                
                string[] temp0 = strArr0[ 0 ].Split( '-' );
                string[] temp1 = strArr1[ 0 ].Split( '-' );
                
                string str = _labelBody.GetComponent<UILabel>().text;
                // The label's current text is the format string, with placeholders {0} to {5}:
                // start month, day and time, then end month, day and time. Parsing to short drops
                // leading zeros, so a month part of 07 becomes 7. A second call would find the
                // text already filled, with no placeholders left.
                _labelBody.GetComponent<UILabel>().text = string.Format( str, 
                                                                 short.Parse( temp0[ 0 ] ),
                                                                 short.Parse( temp0[ 1 ] ),
                                                                 strArr0[ 1 ],
                                                                 short.Parse( temp1[ 0 ] ),
                                                                 short.Parse( temp1[ 1 ] ),
                                                                 strArr1[ 1 ] );
                
                               
            }
            
        }
        

        public static GameObject Open( System.DateTime start, System.DateTime end )
        {
            GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("LoadAssets/Dialog_Maintenance"));
            MaintenanceDialog dialog = obj.GetComponent<MaintenanceDialog>();
            dialog.setDateText( start, end );
            dialog.ShowWithFadeUp(0.4f, 1.0f);
            return obj;
        }
    }
}
