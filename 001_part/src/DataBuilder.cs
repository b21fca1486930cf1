/*
 * Converts a fixed set of Data types to and from the protobuf wire format by hand, as a
 * protobuf-net TypeModel with one Write and one Read overload per type. The library asks
 * GetKeyImpl for a type's key, which is its index in knownTypes, then calls Serialize or
 * Deserialize with that key; each switch casts the value and calls the matching overload. Writers
 * emit each member with its field number and wire type, skip default values and null array
 * elements, and nest child messages between StartSubItem and EndSubItem. Readers loop over field
 * headers until the current message ends, create the target object lazily, skip unknown fields and
 * append repeated fields onto any array already present. Root sits at the top of the tree and
 * reaches every other type through its members.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

/// <summary>
/// Sealed TypeModel whose only state is the static knownTypes table. The keys handed out by
/// GetKeyImpl stay meaningful only while this table and the case labels in Serialize and
/// Deserialize list the types in the same order.
/// </summary>
public sealed class DataBuilder : TypeModel
{
    /// <summary>
    /// The position in this array is the key scheme: index 0 is DailyPuzzleCondition, 7 is Level,
    /// 10 is Root and 14 is StringForArray, and the two dispatch switches use the same numbers.
    /// Inserting a type in the middle shifts every later key, so both switches would have to be
    /// renumbered with it; appending at the end leaves existing keys unchanged.
    /// </summary>
    static readonly System.Type[] knownTypes = {typeof(Data.DailyPuzzleCondition), typeof(Data.DrawPoint), typeof(Data.EventNotification), typeof(Data.FormulaBalance), typeof(Data.GameOption), typeof(Data.HintData), typeof(Data.KeyValue), typeof(Data.Level), typeof(Data.Package), typeof(Data.PackageUnlockCondition), typeof(Data.Root), typeof(Data.SevenDayReward), typeof(Data.SevenDayRewardPerDay), typeof(Data.StorePopupItem), typeof(Data.StringForArray)};
    protected override int GetKeyImpl(System.Type type)
    {
        // Array.IndexOf matches by equality, so only the exact listed types get a key from 0 to
        // 14. Any other type, including a subclass of a listed type, gets -1.
        return System.Array.IndexOf(knownTypes, type);
    }
    /// <summary>
    /// Writes fields 1 to 5 in ascending order. Scalars are emitted only when they differ from
    /// their default: a difficulty of 0 or a null name writes no bytes at all. After a round trip,
    /// such members hold whatever a freshly constructed object starts with, not an explicit value.
    /// </summary>
    private static void Write(Data.DailyPuzzleCondition obj, ProtoWriter writer)
    {
        // Exact type check rather than an "is" test. A derived instance would lose any members
        // this method does not know about, so it is rejected through ThrowUnexpectedSubtype
        // instead of being written as the base type. Every Write overload below opens with the
        // same guard.
        if(obj.GetType() != typeof(Data.DailyPuzzleCondition)) ThrowUnexpectedSubtype(typeof(Data.DailyPuzzleCondition), obj.GetType());
        if(obj.difficulty != 0) {
            // A Variant field stores the int as a varint: a value of 5 takes one byte after the
            // header. Under the protobuf encoding of int32, a negative value such as -1 is
            // sign-extended and takes ten bytes.
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.difficulty, writer);
        }
        // Each non-null element becomes its own field-2 record, and no element count is written,
        // so field 2 appears once per element. Null elements are skipped: an array {a, null, b} is
        // read back as {a, b} with length 2, and indices shift.
        Data.StringForArray[] packageNameArray = obj.packageNameArray;
        if(packageNameArray != null)
        {
            int i;
            for (i = 0; i < packageNameArray.Length; ++i)
            {
                Data.StringForArray item;
                if ((item = packageNameArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                // StartSubItem and EndSubItem bracket the nested StringForArray so it is emitted
                // as one length-delimited value under the header just written. The token returned
                // here must go back to EndSubItem in matching nesting order, which is why the
                // recursive Write sits between the two calls.
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        if(obj.unlockStarCount != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.unlockStarCount, writer);
        }
        // Only a null reference is treated as absent. An empty string is not null, so it is still
        // written, as a zero-length field 4.
        if(obj.dailyPuzzleName != null)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            ProtoWriter.WriteString(obj.dailyPuzzleName, writer);
        }
        if(obj.dailyPuzzleDescription != null)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            ProtoWriter.WriteString(obj.dailyPuzzleDescription, writer);
        }
    }
    /// <summary>
    /// Fills obj when a caller passes one, or a new instance otherwise, and returns that object.
    /// Fields may arrive in any order. When a scalar field number appears twice, the later value
    /// overwrites the earlier one.
    /// </summary>
    private static Data.DailyPuzzleCondition Read(Data.DailyPuzzleCondition obj, ProtoReader reader)
    {
        int field;
        // ReadFieldHeader returns 0 at the end of the current message or sub-item, so this loop
        // stops at the nested boundary set by the caller's StartSubItem rather than at the end of
        // the whole stream.
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            // Unknown field numbers are skipped with SkipField, so input that carries extra fields
            // still loads and the remaining known fields are read normally.
            default:
                // The object is created on the first field of any kind. NoteObject registers the
                // new instance with the reader as soon as it exists, before any of its content is
                // consumed.
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                obj.difficulty = reader.ReadInt32();
                break;
            case 2:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                    // Repeated field merge: new elements are appended after any existing ones
                    // instead of replacing them. Example: with an existing array of 2 entries and
                    // 3 adjacent field-2 records, items ends with 3 entries and newArr has length
                    // 5, with the old entries at 0 and 1 and the new ones at 2 to 4.
                    Data.StringForArray[] oldArr = obj.packageNameArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.StringForArray> items = new List<Data.StringForArray>();
                    // The field number is captured so that TryReadFieldHeader can consume further
                    // headers only while they repeat the same number. A run of adjacent records is
                    // gathered in one pass. If field 2 appears again after some other field, this
                    // case runs a second time and appends a second batch.
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.StringForArray item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // Passing null makes the nested Read build a fresh element, and that Read
                        // always returns an object, so no null is ever added to items.
                        item = Read((Data.StringForArray)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    // The new array is sized once for old plus new. The old contents are copied
                    // across, not referenced, so obj ends with a different array instance whenever
                    // this case runs.
                    newArr = new Data.StringForArray[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    // newArr is never null at this point, so the array is always replaced with
                    // the combined copy.
                    if(newArr != null) obj.packageNameArray = newArr;
                }
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                obj.unlockStarCount = reader.ReadInt32();
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                string dailyPuzzleName;
                // The assignment runs only for a non-null result, so the member keeps its previous
                // value if ReadString yields null. The same pattern guards every string member in
                // the readers below.
                if((dailyPuzzleName = reader.ReadString()) != null) obj.dailyPuzzleName = dailyPuzzleName;
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                string dailyPuzzleDescription;
                if((dailyPuzzleDescription = reader.ReadString()) != null) obj.dailyPuzzleDescription = dailyPuzzleDescription;
                break;
            }
        }
        // Covers an empty message, where the loop body never runs. The caller still gets a new,
        // registered instance, so every Read overload returns a non-null object.
        if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
        return obj;
    }
    /// <summary>
    /// Emits value as field 1 when non-zero, then each drawPointArray element as its own field-2
    /// varint record, the unpacked form. Unlike the scalar field, array elements are written even
    /// when they are zero, so {0, 7} produces two records and reads back with both entries.
    /// </summary>
    private static void Write(Data.DrawPoint obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.DrawPoint)) ThrowUnexpectedSubtype(typeof(Data.DrawPoint), obj.GetType());
        if(obj.value != 0) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.value, writer);
        }
        int[] drawPointArray = obj.drawPointArray;
        if(drawPointArray != null)
        {
            int i;
            for (i = 0; i < drawPointArray.Length; ++i)
            {
                int item;
                item = drawPointArray[i];
                // Every element carries its own header; three elements cost three headers plus
                // three varints.
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(item, writer);
            }
        }
    }
    /// <summary>
    /// The only reader here that accepts two encodings for one field. Field 1 is a plain varint;
    /// field 2 may arrive either as separate records or as one packed block.
    /// </summary>
    private static Data.DrawPoint Read(Data.DrawPoint obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DrawPoint(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DrawPoint(), reader);
                obj.value = reader.ReadInt32();
                break;
            case 2:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.DrawPoint(), reader);
                    int[] oldArr = obj.drawPointArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<int> items = new List<int>();
                    // A Variant wire type means one record per element, read through the
                    // TryReadFieldHeader loop. WireType.String means a packed block: a single
                    // length-delimited record holding several varints back to back. The Write
                    // overload above only produces the unpacked form, but both inputs yield the
                    // same array.
                    if (reader.WireType != WireType.String)
                    {
                        int fieldNumber = reader.FieldNumber;
                        do
                        {
                            int item;
                            item = reader.ReadInt32();
                            items.Add(item);
                        } while (reader.TryReadFieldHeader(fieldNumber));
                    }
                    else
                    {
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // HasSubValue reports whether the packed block still has data. Each
                        // ReadInt32 consumes one varint, so a block holding three varints adds
                        // three items before EndSubItem closes the block.
                        while (ProtoReader.HasSubValue(WireType.Variant, reader))
                        {
                            int item;
                            item = reader.ReadInt32();
                            items.Add(item);
                        }
                        ProtoReader.EndSubItem(token, reader);
                    }
                    // Both branches feed the same append step, with existing elements first.
                    // Reading a packed {1, 2} and then a later unpacked record 3 into the same
                    // object gives {1, 2, 3}.
                    newArr = new int[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.drawPointArray = newArr;
                }
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.DrawPoint(), reader);
        return obj;
    }
    /// <summary>
    /// Fields 1 to 7 are written in order. Strings go out only when non-null, itemCount only when
    /// non-zero, and isAndroid only when true, so a false flag costs no bytes and reads back as the
    /// instance's initial value.
    /// </summary>
    private static void Write(Data.EventNotification obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.EventNotification)) ThrowUnexpectedSubtype(typeof(Data.EventNotification), obj.GetType());
        if(obj.uniqueKey != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(obj.uniqueKey, writer);
        }
        if(obj.itemKey != null)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
            ProtoWriter.WriteString(obj.itemKey, writer);
        }
        if(obj.itemCount != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.itemCount, writer);
        }
        if(obj.title != null)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            ProtoWriter.WriteString(obj.title, writer);
        }
        if(obj.content != null)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            ProtoWriter.WriteString(obj.content, writer);
        }
        if(obj.message != null)
        {
            ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
            ProtoWriter.WriteString(obj.message, writer);
        }
        if (obj.isAndroid)
        {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(obj.isAndroid, writer);
        }
    }
    /// <summary>
    /// Every case creates the object lazily and then assigns one member. When a field number
    /// repeats, the last record wins: if field 3 arrives twice with 4 and then 9, itemCount ends as
    /// 9.
    /// </summary>
    private static Data.EventNotification Read(Data.EventNotification obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string uniqueKey;
                if((uniqueKey = reader.ReadString()) != null) obj.uniqueKey = uniqueKey;
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string itemKey;
                if((itemKey = reader.ReadString()) != null) obj.itemKey = itemKey;
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                obj.itemCount = reader.ReadInt32();
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string title;
                if((title = reader.ReadString()) != null) obj.title = title;
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string content;
                if((content = reader.ReadString()) != null) obj.content = content;
                break;
            case 6:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string message;
                if((message = reader.ReadString()) != null) obj.message = message;
                break;
            case 7:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                // A field-7 record sets isAndroid to whatever it holds, false included. Write
                // never produces a false record, though, because it skips the field when the flag
                // is false.
                obj.isAndroid = reader.ReadBoolean();
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
        return obj;
    }
    /// <summary>
    /// The message holds only the repeated keyValueArray as field 1, each non-null KeyValue nested
    /// as its own sub-message. A null or empty array writes nothing, so the whole FormulaBalance
    /// body is then zero bytes long.
    /// </summary>
    private static void Write(Data.FormulaBalance obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.FormulaBalance)) ThrowUnexpectedSubtype(typeof(Data.FormulaBalance), obj.GetType());
        Data.KeyValue[] keyValueArray = obj.keyValueArray;
        if(keyValueArray != null)
        {
            int i;
            for (i = 0; i < keyValueArray.Length; ++i)
            {
                Data.KeyValue item;
                if ((item = keyValueArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }
    /// <summary>
    /// An empty body skips the loop entirely and falls through to the final creation step. Root
    /// therefore still receives a FormulaBalance object, and keyValueArray keeps whatever the new
    /// instance starts with.
    /// </summary>
    private static Data.FormulaBalance Read(Data.FormulaBalance obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.FormulaBalance(), reader);
                reader.SkipField();
                break;
            case 1:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.FormulaBalance(), reader);
                    Data.KeyValue[] oldArr = obj.keyValueArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.KeyValue> items = new List<Data.KeyValue>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.KeyValue item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // Each KeyValue is read into a fresh instance, so elements from separate
                        // records never merge with one another; they only accumulate in the array.
                        item = Read((Data.KeyValue)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.KeyValue[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.keyValueArray = newArr;
                }
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.FormulaBalance(), reader);
        return obj;
    }
    /// <summary>
    /// Key is written under field number 100, not 1. Field numbers need not be contiguous, but the
    /// matching Read must use the same 100, or the value would be skipped as an unknown field.
    /// </summary>
    private static void Write(Data.GameOption obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.GameOption)) ThrowUnexpectedSubtype(typeof(Data.GameOption), obj.GetType());
        if(obj.key != null)
        {
            ProtoWriter.WriteFieldHeader(100, WireType.String, writer);
            ProtoWriter.WriteString(obj.key, writer);
        }
    }
    private static Data.GameOption Read(Data.GameOption obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.GameOption(), reader);
                reader.SkipField();
                break;
            // Field 100 is matched here; any other number, including 1, falls to the default
            // branch and is skipped.
            case 100:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.GameOption(), reader);
                string key;
                if((key = reader.ReadString()) != null) obj.key = key;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.GameOption(), reader);
        return obj;
    }
    /// <summary>
    /// Three int indices as fields 1 to 3, each omitted when 0. An index of 0 and an absent index
    /// therefore read back the same way, as the new object's initial value.
    /// </summary>
    private static void Write(Data.HintData obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.HintData)) ThrowUnexpectedSubtype(typeof(Data.HintData), obj.GetType());
        if(obj.srcDotIndex1 != 0) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.srcDotIndex1, writer);
        }
        if(obj.srcDotIndex2 != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.srcDotIndex2, writer);
        }
        if(obj.dstDotIndex != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.dstDotIndex, writer);
        }
    }
    /// <summary>
    /// Reads the three indices independently. A message that holds only field 3 leaves srcDotIndex1
    /// and srcDotIndex2 at the object's initial values.
    /// </summary>
    private static Data.HintData Read(Data.HintData obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.HintData(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.HintData(), reader);
                obj.srcDotIndex1 = reader.ReadInt32();
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.HintData(), reader);
                obj.srcDotIndex2 = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.HintData(), reader);
                obj.dstDotIndex = reader.ReadInt32();
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.HintData(), reader);
        return obj;
    }
    /// <summary>
    /// Field 2 is a float written as Fixed32, which always takes four bytes. The test value != 0f
    /// is false for both 0 and -0, so negative zero is not written. NaN compares unequal to 0, so
    /// NaN is written.
    /// </summary>
    private static void Write(Data.KeyValue obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.KeyValue)) ThrowUnexpectedSubtype(typeof(Data.KeyValue), obj.GetType());
        if(obj.key != 0) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.key, writer);
        }
        if(obj.value != 0f) {
            ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle(obj.value, writer);
        }
        if(obj.description != null)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            ProtoWriter.WriteString(obj.description, writer);
        }
        if(obj.pushTitle != null)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            ProtoWriter.WriteString(obj.pushTitle, writer);
        }
        if(obj.pushMessage != null)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            ProtoWriter.WriteString(obj.pushMessage, writer);
        }
    }
    /// <summary>
    /// Field 1 is read as a varint int and field 2 as a four-byte float by ReadSingle, matching the
    /// wire types chosen in the Write overload above.
    /// </summary>
    private static Data.KeyValue Read(Data.KeyValue obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
                obj.key = reader.ReadInt32();
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
                obj.value = reader.ReadSingle();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
                string description;
                if((description = reader.ReadString()) != null) obj.description = description;
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
                string pushTitle;
                if((pushTitle = reader.ReadString()) != null) obj.pushTitle = pushTitle;
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
                string pushMessage;
                if((pushMessage = reader.ReadString()) != null) obj.pushMessage = pushMessage;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
        return obj;
    }
    /// <summary>
    /// Field numbers run 1 to 3, then 5 to 10, with key at 100; number 4 is not used. A field 4
    /// arriving on read falls to the default branch and is skipped. The three arrays use fields 7,
    /// 8 and 9, and the two point arrays nest full DrawPoint messages.
    /// </summary>
    private static void Write(Data.Level obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.Level)) ThrowUnexpectedSubtype(typeof(Data.Level), obj.GetType());
        if(obj.levelIndex != 0) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.levelIndex, writer);
        }
        if(obj.height != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.height, writer);
        }
        if(obj.width != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.width, writer);
        }
        // Like KeyValue.value, these floats use Fixed32 and are skipped when equal to 0f, so -0 is
        // dropped too.
        if(obj.sumOfDistance != 0f) {
            ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle(obj.sumOfDistance, writer);
        }
        if(obj.sumOfArea != 0f) {
            ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle(obj.sumOfArea, writer);
        }
        // The start and answer arrays have the same element type but separate field numbers, 7 and
        // 8, which keeps them apart on read; swapping the numbers would swap the arrays.
        Data.DrawPoint[] startPointArray = obj.startPointArray;
        if(startPointArray != null)
        {
            int i;
            for (i = 0; i < startPointArray.Length; ++i)
            {
                Data.DrawPoint item;
                if ((item = startPointArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.DrawPoint[] answerPointArray = obj.answerPointArray;
        if(answerPointArray != null)
        {
            int i;
            for (i = 0; i < answerPointArray.Length; ++i)
            {
                Data.DrawPoint item;
                if ((item = answerPointArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.HintData[] hintDataArray = obj.hintDataArray;
        if(hintDataArray != null)
        {
            int i;
            for (i = 0; i < hintDataArray.Length; ++i)
            {
                Data.HintData item;
                if ((item = hintDataArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        // Written only when true, so a false value reads back as the new Level's initial value.
        if (obj.canBeReceivedGift)
        {
            ProtoWriter.WriteFieldHeader(10, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(obj.canBeReceivedGift, writer);
        }
        if(obj.key != null)
        {
            ProtoWriter.WriteFieldHeader(100, WireType.String, writer);
            ProtoWriter.WriteString(obj.key, writer);
        }
    }
    /// <summary>
    /// Handles fields 1 to 3, 5 to 10 and 100. Each array case appends independently, so
    /// startPointArray and answerPointArray grow only from records carrying their own field number,
    /// even when those records are interleaved.
    /// </summary>
    private static Data.Level Read(Data.Level obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                obj.levelIndex = reader.ReadInt32();
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                obj.height = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                obj.width = reader.ReadInt32();
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                obj.sumOfDistance = reader.ReadSingle();
                break;
            case 6:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                obj.sumOfArea = reader.ReadSingle();
                break;
            case 7:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                    Data.DrawPoint[] oldArr = obj.startPointArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.DrawPoint> items = new List<Data.DrawPoint>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.DrawPoint item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // Each element is a DrawPoint sub-message, and its Read accepts both
                        // packed and unpacked forms of the inner drawPointArray.
                        item = Read((Data.DrawPoint)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.DrawPoint[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.startPointArray = newArr;
                }
                break;
            case 8:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                    Data.DrawPoint[] oldArr = obj.answerPointArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.DrawPoint> items = new List<Data.DrawPoint>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.DrawPoint item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.DrawPoint)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.DrawPoint[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.answerPointArray = newArr;
                }
                break;
            case 9:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                    Data.HintData[] oldArr = obj.hintDataArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.HintData> items = new List<Data.HintData>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.HintData item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.HintData)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.HintData[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.hintDataArray = newArr;
                }
                break;
            case 10:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                obj.canBeReceivedGift = reader.ReadBoolean();
                break;
            case 100:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                string key;
                if((key = reader.ReadString()) != null) obj.key = key;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
        return obj;
    }
    /// <summary>
    /// Writes the name, page, description and flag, then the nested unlock condition as field 5,
    /// the levels as field 50 and key as field 100. Levels nest DrawPoint and HintData messages in
    /// turn, so one Package write descends three message levels.
    /// </summary>
    private static void Write(Data.Package obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.Package)) ThrowUnexpectedSubtype(typeof(Data.Package), obj.GetType());
        if(obj.packageName != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(obj.packageName, writer);
        }
        if(obj.page != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.page, writer);
        }
        if(obj.description != null)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            ProtoWriter.WriteString(obj.description, writer);
        }
        if (obj.listedOnPackageScene)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(obj.listedOnPackageScene, writer);
        }
        // A single nested message rather than an array: it is written once when non-null, and when
        // null no header is written at all.
        Data.PackageUnlockCondition unlockCondition = obj.unlockCondition;
        if(unlockCondition != null)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(unlockCondition, writer);
            Write(unlockCondition, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        Data.Level[] levelArray = obj.levelArray;
        if(levelArray != null)
        {
            int i;
            for (i = 0; i < levelArray.Length; ++i)
            {
                Data.Level item;
                if ((item = levelArray[i]) == null) continue;
                // Every non-null Level becomes its own field-50 record, in array order, so the
                // order of levels is kept on read while null entries vanish.
                ProtoWriter.WriteFieldHeader(50, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        if(obj.key != null)
        {
            ProtoWriter.WriteFieldHeader(100, WireType.String, writer);
            ProtoWriter.WriteString(obj.key, writer);
        }
    }
    /// <summary>
    /// Mixes scalar overwrite (fields 1 to 4 and 100), single-message merge (field 5) and array
    /// append (field 50) in one loop.
    /// </summary>
    private static Data.Package Read(Data.Package obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                string packageName;
                if((packageName = reader.ReadString()) != null) obj.packageName = packageName;
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                obj.page = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                string description;
                if((description = reader.ReadString()) != null) obj.description = description;
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                obj.listedOnPackageScene = reader.ReadBoolean();
                break;
            case 5:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                    // Unlike the array cases, the existing unlockCondition is passed in, so a
                    // second field-5 record merges into the same object: members present in the
                    // new record overwrite, others keep their earlier values. When oldVal is null,
                    // Read builds a new one.
                    Data.PackageUnlockCondition oldVal = obj.unlockCondition;
                    SubItemToken token = ProtoReader.StartSubItem(reader);
                    Data.PackageUnlockCondition newVal = Read(oldVal, reader);
                    ProtoReader.EndSubItem(token, reader);
                    // Read always returns an object, so newVal is non-null here and the member is
                    // set each time field 5 is seen, to the same instance when one already
                    // existed.
                    if(newVal != null) obj.unlockCondition = newVal;
                }
                break;
            case 50:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                    Data.Level[] oldArr = obj.levelArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.Level> items = new List<Data.Level>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.Level item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // Levels are read into fresh instances, never merged into existing array
                        // elements; two records always give two Level objects.
                        item = Read((Data.Level)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.Level[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.levelArray = newArr;
                }
                break;
            case 100:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                string key;
                if((key = reader.ReadString()) != null) obj.key = key;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
        return obj;
    }
    /// <summary>
    /// The flag at field 1 is written only when true. starCount and unlockTime are ints omitted
    /// when 0, and unlockPackageName is omitted when null.
    /// </summary>
    private static void Write(Data.PackageUnlockCondition obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.PackageUnlockCondition)) ThrowUnexpectedSubtype(typeof(Data.PackageUnlockCondition), obj.GetType());
        if (obj.useIAPOrTime)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(obj.useIAPOrTime, writer);
        }
        if(obj.starCount != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.starCount, writer);
        }
        if(obj.unlockPackageName != null)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            ProtoWriter.WriteString(obj.unlockPackageName, writer);
        }
        if(obj.unlockTime != 0) {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.unlockTime, writer);
        }
    }
    /// <summary>
    /// An empty field-5 sub-message from Package lands here and returns a new
    /// PackageUnlockCondition with no member assigned.
    /// </summary>
    private static Data.PackageUnlockCondition Read(Data.PackageUnlockCondition obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.PackageUnlockCondition(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.PackageUnlockCondition(), reader);
                obj.useIAPOrTime = reader.ReadBoolean();
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.PackageUnlockCondition(), reader);
                obj.starCount = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.PackageUnlockCondition(), reader);
                string unlockPackageName;
                if((unlockPackageName = reader.ReadString()) != null) obj.unlockPackageName = unlockPackageName;
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.PackageUnlockCondition(), reader);
                obj.unlockTime = reader.ReadInt32();
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.PackageUnlockCondition(), reader);
        return obj;
    }
    /// <summary>
    /// Top of the tree: fields 1 to 7 hold the game option, packages, formula balance, seven-day
    /// reward, store popup items, event notifications and daily puzzles. Writing a Root recursively
    /// writes everything reachable through these members, each child nested in its own sub-item.
    /// </summary>
    private static void Write(Data.Root obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.Root)) ThrowUnexpectedSubtype(typeof(Data.Root), obj.GetType());
        Data.GameOption gameOption = obj.gameOption;
        if(gameOption != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(gameOption, writer);
            Write(gameOption, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        Data.Package[] packageArray = obj.packageArray;
        if(packageArray != null)
        {
            int i;
            for (i = 0; i < packageArray.Length; ++i)
            {
                Data.Package item;
                if ((item = packageArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.FormulaBalance formulaBalance = obj.formulaBalance;
        if(formulaBalance != null)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(formulaBalance, writer);
            Write(formulaBalance, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        Data.SevenDayReward sevenDayReward = obj.sevenDayReward;
        if(sevenDayReward != null)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(sevenDayReward, writer);
            Write(sevenDayReward, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        Data.StorePopupItem[] storePopupItemArray = obj.storePopupItemArray;
        if(storePopupItemArray != null)
        {
            int i;
            for (i = 0; i < storePopupItemArray.Length; ++i)
            {
                Data.StorePopupItem item;
                if ((item = storePopupItemArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.EventNotification[] eventNotificationArray = obj.eventNotificationArray;
        if(eventNotificationArray != null)
        {
            int i;
            for (i = 0; i < eventNotificationArray.Length; ++i)
            {
                Data.EventNotification item;
                if ((item = eventNotificationArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        // Daily puzzles are the last field, 7. Each one carries its own repeated StringForArray
        // list, so this loop adds one more nesting level below Root.
        Data.DailyPuzzleCondition[] dailyPuzzle = obj.dailyPuzzle;
        if(dailyPuzzle != null)
        {
            int i;
            for (i = 0; i < dailyPuzzle.Length; ++i)
            {
                Data.DailyPuzzleCondition item;
                if ((item = dailyPuzzle[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }
    /// <summary>
    /// The single-message fields 1, 3 and 4 merge into their existing instances, and the array
    /// fields 2, 5, 6 and 7 append to their existing arrays. Deserializing into an existing Root
    /// therefore adds to it rather than replacing it; passing null starts from a new Root.
    /// </summary>
    private static Data.Root Read(Data.Root obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                reader.SkipField();
                break;
            case 1:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.GameOption oldVal = obj.gameOption;
                    SubItemToken token = ProtoReader.StartSubItem(reader);
                    // Passing oldVal lets a repeated field-1 record update the same GameOption.
                    // Its key is overwritten only if the later record actually contains field 100.
                    Data.GameOption newVal = Read(oldVal, reader);
                    ProtoReader.EndSubItem(token, reader);
                    if(newVal != null) obj.gameOption = newVal;
                }
                break;
            case 2:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.Package[] oldArr = obj.packageArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.Package> items = new List<Data.Package>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.Package item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // Each package is read into a fresh instance, with its levels, unlock
                        // condition and strings built beneath it before EndSubItem returns control
                        // to this loop.
                        item = Read((Data.Package)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.Package[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.packageArray = newArr;
                }
                break;
            case 3:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.FormulaBalance oldVal = obj.formulaBalance;
                    SubItemToken token = ProtoReader.StartSubItem(reader);
                    Data.FormulaBalance newVal = Read(oldVal, reader);
                    ProtoReader.EndSubItem(token, reader);
                    if(newVal != null) obj.formulaBalance = newVal;
                }
                break;
            case 4:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.SevenDayReward oldVal = obj.sevenDayReward;
                    SubItemToken token = ProtoReader.StartSubItem(reader);
                    Data.SevenDayReward newVal = Read(oldVal, reader);
                    ProtoReader.EndSubItem(token, reader);
                    if(newVal != null) obj.sevenDayReward = newVal;
                }
                break;
            case 5:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.StorePopupItem[] oldArr = obj.storePopupItemArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.StorePopupItem> items = new List<Data.StorePopupItem>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.StorePopupItem item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.StorePopupItem)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.StorePopupItem[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.storePopupItemArray = newArr;
                }
                break;
            case 6:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.EventNotification[] oldArr = obj.eventNotificationArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.EventNotification> items = new List<Data.EventNotification>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.EventNotification item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.EventNotification)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.EventNotification[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.eventNotificationArray = newArr;
                }
                break;
            case 7:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.DailyPuzzleCondition[] oldArr = obj.dailyPuzzle, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.DailyPuzzleCondition> items = new List<Data.DailyPuzzleCondition>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.DailyPuzzleCondition item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.DailyPuzzleCondition)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.DailyPuzzleCondition[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.dailyPuzzle = newArr;
                }
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
        return obj;
    }
    /// <summary>
    /// The message is only the repeated rewardArray as field 1. Element order in the array is
    /// written as is and read back in the same order, with null entries dropped.
    /// </summary>
    private static void Write(Data.SevenDayReward obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.SevenDayReward)) ThrowUnexpectedSubtype(typeof(Data.SevenDayReward), obj.GetType());
        Data.SevenDayRewardPerDay[] rewardArray = obj.rewardArray;
        if(rewardArray != null)
        {
            int i;
            for (i = 0; i < rewardArray.Length; ++i)
            {
                Data.SevenDayRewardPerDay item;
                if ((item = rewardArray[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }
    /// <summary>
    /// As with FormulaBalance, an empty body still yields an object, so Root gets a SevenDayReward
    /// even when no rewards were written.
    /// </summary>
    private static Data.SevenDayReward Read(Data.SevenDayReward obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayReward(), reader);
                reader.SkipField();
                break;
            case 1:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayReward(), reader);
                    Data.SevenDayRewardPerDay[] oldArr = obj.rewardArray, newArr;
                    int oldLen = oldArr == null ? 0 : oldArr.Length;
                    List<Data.SevenDayRewardPerDay> items = new List<Data.SevenDayRewardPerDay>();
                    int fieldNumber = reader.FieldNumber;
                    do
                    {
                        Data.SevenDayRewardPerDay item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.SevenDayRewardPerDay)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        items.Add(item);
                    } while (reader.TryReadFieldHeader(fieldNumber));
                    newArr = new Data.SevenDayRewardPerDay[oldLen + items.Count];
                    if (oldLen != 0) oldArr.CopyTo(newArr, 0);
                    items.CopyTo(newArr, oldLen);
                    if(newArr != null) obj.rewardArray = newArr;
                }
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayReward(), reader);
        return obj;
    }
    /// <summary>
    /// Fields 3 to 5 carry the same three strings as in KeyValue. Fields 1 and 2 differ in type,
    /// though: a string and a varint int here, a varint int and a Fixed32 float there, so the two
    /// messages are not interchangeable on the wire.
    /// </summary>
    private static void Write(Data.SevenDayRewardPerDay obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.SevenDayRewardPerDay)) ThrowUnexpectedSubtype(typeof(Data.SevenDayRewardPerDay), obj.GetType());
        if(obj.itemKey != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(obj.itemKey, writer);
        }
        if(obj.itemCount != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.itemCount, writer);
        }
        if(obj.description != null)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            ProtoWriter.WriteString(obj.description, writer);
        }
        if(obj.pushTitle != null)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            ProtoWriter.WriteString(obj.pushTitle, writer);
        }
        if(obj.pushMessage != null)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            ProtoWriter.WriteString(obj.pushMessage, writer);
        }
    }
    /// <summary>
    /// Reads itemKey, itemCount and the three strings. A field 2 record with value 0 sets itemCount
    /// to 0, although Write never writes one.
    /// </summary>
    private static Data.SevenDayRewardPerDay Read(Data.SevenDayRewardPerDay obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                string itemKey;
                if((itemKey = reader.ReadString()) != null) obj.itemKey = itemKey;
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                obj.itemCount = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                string description;
                if((description = reader.ReadString()) != null) obj.description = description;
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                string pushTitle;
                if((pushTitle = reader.ReadString()) != null) obj.pushTitle = pushTitle;
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                string pushMessage;
                if((pushMessage = reader.ReadString()) != null) obj.pushMessage = pushMessage;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
        return obj;
    }
    /// <summary>
    /// Three members: itemKey as field 1, itemType as a varint in field 2 omitted when 0, and
    /// displayName as field 3 omitted when null.
    /// </summary>
    private static void Write(Data.StorePopupItem obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.StorePopupItem)) ThrowUnexpectedSubtype(typeof(Data.StorePopupItem), obj.GetType());
        if(obj.itemKey != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(obj.itemKey, writer);
        }
        if(obj.itemType != 0) {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.itemType, writer);
        }
        if(obj.displayName != null)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            ProtoWriter.WriteString(obj.displayName, writer);
        }
    }
    /// <summary>
    /// Follows the common reader shape; any field number other than 1 to 3 is skipped.
    /// </summary>
    private static Data.StorePopupItem Read(Data.StorePopupItem obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
                string itemKey;
                if((itemKey = reader.ReadString()) != null) obj.itemKey = itemKey;
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
                obj.itemType = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
                string displayName;
                if((displayName = reader.ReadString()) != null) obj.displayName = displayName;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
        return obj;
    }
    /// <summary>
    /// Wraps one string as field 1 so that a list of strings can travel as repeated sub-messages. A
    /// null str yields an empty sub-message, which still reads back as a StringForArray, with str
    /// left unset.
    /// </summary>
    private static void Write(Data.StringForArray obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.StringForArray)) ThrowUnexpectedSubtype(typeof(Data.StringForArray), obj.GetType());
        if(obj.str != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(obj.str, writer);
        }
    }
    /// <summary>
    /// Called with null for each element of packageNameArray, so every record yields a new wrapper,
    /// even an empty one.
    /// </summary>
    private static Data.StringForArray Read(Data.StringForArray obj, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            switch (field)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StringForArray(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StringForArray(), reader);
                string str;
                if((str = reader.ReadString()) != null) obj.str = str;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.StringForArray(), reader);
        return obj;
    }
    /// <summary>
    /// Dispatches on the key from GetKeyImpl; the case labels must equal the knownTypes index, so
    /// key 7, the eighth entry, goes to Level. A key outside 0 to 14 writes nothing and returns
    /// without error. The casts throw InvalidCastException if value is not of the keyed type.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        switch (key)
        {
            default:
            return;
            case 0:
            Write((Data.DailyPuzzleCondition) value, dest);
            break;
            case 1:
            Write((Data.DrawPoint) value, dest);
            break;
            case 2:
            Write((Data.EventNotification) value, dest);
            break;
            case 3:
            Write((Data.FormulaBalance) value, dest);
            break;
            case 4:
            Write((Data.GameOption) value, dest);
            break;
            case 5:
            Write((Data.HintData) value, dest);
            break;
            case 6:
            Write((Data.KeyValue) value, dest);
            break;
            case 7:
            Write((Data.Level) value, dest);
            break;
            case 8:
            Write((Data.Package) value, dest);
            break;
            case 9:
            Write((Data.PackageUnlockCondition) value, dest);
            break;
            case 10:
            Write((Data.Root) value, dest);
            break;
            case 11:
            Write((Data.SevenDayReward) value, dest);
            break;
            case 12:
            Write((Data.SevenDayRewardPerDay) value, dest);
            break;
            case 13:
            Write((Data.StorePopupItem) value, dest);
            break;
            case 14:
            Write((Data.StringForArray) value, dest);
            break;
        }
    }
    /// <summary>
    /// value is the existing instance to merge into, or null to create one. For keys 0 to 14 the
    /// result is whatever the matching Read returns, which is never null; any other key returns
    /// null without reading from source.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source)
    {
        switch (key)
        {
            default:
            return null;
            case 0:
            return Read((Data.DailyPuzzleCondition) value, source);
            case 1:
            return Read((Data.DrawPoint) value, source);
            case 2:
            return Read((Data.EventNotification) value, source);
            case 3:
            return Read((Data.FormulaBalance) value, source);
            case 4:
            return Read((Data.GameOption) value, source);
            case 5:
            return Read((Data.HintData) value, source);
            case 6:
            return Read((Data.KeyValue) value, source);
            case 7:
            return Read((Data.Level) value, source);
            case 8:
            return Read((Data.Package) value, source);
            case 9:
            return Read((Data.PackageUnlockCondition) value, source);
            case 10:
            return Read((Data.Root) value, source);
            case 11:
            return Read((Data.SevenDayReward) value, source);
            case 12:
            return Read((Data.SevenDayRewardPerDay) value, source);
            case 13:
            return Read((Data.StorePopupItem) value, source);
            case 14:
            return Read((Data.StringForArray) value, source);
        }
    }
}
