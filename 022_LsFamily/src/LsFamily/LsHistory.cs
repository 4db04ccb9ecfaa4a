/*
 * Holds a scanner's history as public counters, each with a MarshalAs attribute fixing its native
 * width, so field order and widths describe one flat record: a 16-bit size, unsigned 32-bit
 * counters, then a time value.
 */
using System;

using System.Runtime.InteropServices;

namespace LsFamily
{
  public class LsHistory
  {
    /// <summary>
    /// Size is declared as a signed short but marshaled as an unsigned 16-bit number.
    /// </summary>
    [MarshalAs(UnmanagedType.U2)]
    public short Size;
    /// <summary>
    /// From here on every counter is an unsigned 32-bit value; the record's layout follows field
    /// order, so reordering or inserting fields shifts every later value.
    /// </summary>
    [MarshalAs(UnmanagedType.U4)]
    public uint num_doc_handled;
    [MarshalAs(UnmanagedType.U4)]
    public uint bourrage_feeder;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_retain_micr;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_retain_scan;
    [MarshalAs(UnmanagedType.U4)]
    public uint bourrage_stamp;
    [MarshalAs(UnmanagedType.U4)]
    public uint bourrage_film;
    [MarshalAs(UnmanagedType.U4)]
    public uint bourrage_micr;
    [MarshalAs(UnmanagedType.U4)]
    public uint bourrage_exit;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_cmc7_err;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_e13b_err;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_barcode_err;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_optic_err;
    [MarshalAs(UnmanagedType.U4)]
    public uint time_peripheral_on;
    [MarshalAs(UnmanagedType.U4)]
    public uint nr_power_on;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_sorted;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_retain;
    [MarshalAs(UnmanagedType.U4)]
    public uint jams_card;
    [MarshalAs(UnmanagedType.U4)]
    public uint jams_micr;
    [MarshalAs(UnmanagedType.U4)]
    public uint jams_scanner;
    [MarshalAs(UnmanagedType.U4)]
    public uint num_turn_on;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_ink_jet;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_stamp;
    [MarshalAs(UnmanagedType.U4)]
    public uint jam_feeder;
    [MarshalAs(UnmanagedType.U4)]
    public uint jam_front_scanner;
    [MarshalAs(UnmanagedType.U4)]
    public uint jam_track_left;
    [MarshalAs(UnmanagedType.U4)]
    public uint jam_track_right;
    [MarshalAs(UnmanagedType.U4)]
    public uint jam_back_scanner;
    [MarshalAs(UnmanagedType.U4)]
    public uint jam_in_the_sorters;
    [MarshalAs(UnmanagedType.U4)]
    public uint doc_printed;
    [MarshalAs(UnmanagedType.U4)]
    public uint nr_double_leafing;
    /// <summary>
    /// stTime has no MarshalAs attribute and is typed only as ValueType, so any value stored here
    /// is boxed and its concrete type is not fixed by this class.
    /// </summary>
    public ValueType stTime;
  }
}
