using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public sealed class DataBuilder : TypeModel
{
    /// <summary>
    /// The position of each type in this array is its key. Serialize and Deserialize switch on
    /// those same positions, 0 to 14, so inserting, removing or reordering an entry changes which
    /// Write/Read pair a key reaches. New types belong at the end, with matching cases added to
    /// both switches.
    /// </summary>
    static readonly System.Type[] knownTypes = {typeof(Data.DailyPuzzleCondition), typeof(Data.DrawPoint), typeof(Data.EventNotification), typeof(Data.FormulaBalance), typeof(Data.GameOption), typeof(Data.HintData), typeof(Data.KeyValue), typeof(Data.Level), typeof(Data.Package), typeof(Data.PackageUnlockCondition), typeof(Data.Root), typeof(Data.SevenDayReward), typeof(Data.SevenDayRewardPerDay), typeof(Data.StorePopupItem), typeof(Data.StringForArray)};
    protected override int GetKeyImpl(System.Type type)
    {
        // Returns -1 for any type not listed, including subclasses of a listed type, because the
        // lookup is by exact Type equality.
        return System.Array.IndexOf(knownTypes, type);
    }
    private static void Write(Data.DailyPuzzleCondition obj, ProtoWriter writer)
    {
        // Only the exact type is accepted. A subclass would lose its extra members silently, so it
        // is rejected instead.
        if(obj.GetType() != typeof(Data.DailyPuzzleCondition)) ThrowUnexpectedSubtype(typeof(Data.DailyPuzzleCondition), obj.GetType());
        // Zero is not written, and a reader leaves the field at its default. So 0 and "absent"
        // cannot be told apart on the wire.
        if(obj.difficulty != 0) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.difficulty, writer);
        }
        Data.StringForArray[] diff43 = obj.packageNameArray;
        // A null array writes nothing, and so does an empty one. After reading back, both come out
        // as null, because the field never appears.
        if(diff43 != null)
        {
            int i;
            for (i = 0; i < diff43.Length; ++i)
            {
                Data.StringForArray item;
                // Null elements are dropped rather than encoded. An array {a, null, b} reads back
                // as {a, b}, so positions after a null shift down by one.
                if ((item = diff43[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                // The nested message is length-delimited. StartSubItem and EndSubItem must pair
                // around the inner Write so the length prefix covers exactly the inner fields.
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        if(obj.unlockStarCount != 0) {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.unlockStarCount, writer);
        }
        // Null strings are omitted, but an empty string is still written with a zero length. This
        // keeps null and empty distinct on the wire.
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
    /// Merges into obj when one is passed in. Fields not present in the stream keep their existing
    /// values, and repeated fields are appended to rather than replaced. A null obj makes this
    /// build a fresh instance.
    /// </summary>
    private static Data.DailyPuzzleCondition Read(Data.DailyPuzzleCondition obj, ProtoReader reader)
    {
        int num;
        // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
        // loop.
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                // The instance is created before skipping, so a message holding only unknown
                // fields still yields an object.
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                // Unknown field numbers are skipped, so data written with extra fields can still
                // be read.
                reader.SkipField();
                break;
            case 1:
                // NoteObject registers the new instance with the reader as soon as it exists,
                // before any of its fields are read.
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                obj.difficulty = reader.ReadInt32();
                break;
            case 2:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                    // Elements already in the array are kept, and the newly read ones are appended
                    // after them. Example: an existing length of 2 plus 3 read gives a length-5
                    // array, with the old items at indices 0 and 1.
                    Data.StringForArray[] oldArr78 = obj.packageNameArray, newArr78;
                    int oldLen78 = oldArr78 == null ? 0 : oldArr78.Length;
                    List<Data.StringForArray> list79 = new List<Data.StringForArray>();
                    // Consecutive occurrences of the same field number are read in one pass. An
                    // occurrence that appears later, after some other field, enters this case
                    // again and appends once more.
                    int num2 = reader.FieldNumber;
                    do
                    {
                        Data.StringForArray item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        // Each element is read into a fresh instance because null is passed.
                        // Elements are never merged into existing entries.
                        item = Read((Data.StringForArray)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list79.Add(item);
                    } while (reader.TryReadFieldHeader(num2));
                    newArr78 = new Data.StringForArray[oldLen78 + list79.Count];
                    if (oldLen78 != 0) oldArr78.CopyTo(newArr78, 0);
                    list79.CopyTo(newArr78, oldLen78);
                    // newArr78 is never null at this point, so the array is always replaced with
                    // the combined copy.
                    if(newArr78 != null) obj.packageNameArray = newArr78;
                }
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                obj.unlockStarCount = reader.ReadInt32();
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                string s80;
                // The field is assigned only when ReadString returns a non-null value.
                if((s80 = reader.ReadString()) != null) obj.dailyPuzzleName = s80;
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
                string s81;
                if((s81 = reader.ReadString()) != null) obj.dailyPuzzleDescription = s81;
                break;
            }
        }
        // An empty message, with no fields at all, still returns a new instance rather than null.
        if (obj == null) ProtoReader.NoteObject(obj = new Data.DailyPuzzleCondition(), reader);
        return obj;
    }
    private static void Write(Data.DrawPoint obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.DrawPoint)) ThrowUnexpectedSubtype(typeof(Data.DrawPoint), obj.GetType());
        // value is a varint. A negative int32 takes 10 bytes on the wire, while small non-negative
        // values take 1 or 2 bytes.
        if(obj.value != 0) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.value, writer);
        }
        int[] diff45 = obj.drawPointArray;
        if(diff45 != null)
        {
            int i;
            for (i = 0; i < diff45.Length; ++i)
            {
                int item;
                item = diff45[i];
                // Each element gets its own field header, which is the unpacked form. Zeros inside
                // the array are still written, unlike the scalar fields.
                ProtoWriter.WriteFieldHeader(2, WireType.Variant, writer);
                ProtoWriter.WriteInt32(item, writer);
            }
        }
    }
    private static Data.DrawPoint Read(Data.DrawPoint obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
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
                    int[] oldArr80 = obj.drawPointArray, newArr80;
                    int oldLen80 = oldArr80 == null ? 0 : oldArr80.Length;
                    List<int> list81 = new List<int>();
                    // Both encodings are accepted. Unpacked varints arrive one per header, and a
                    // packed block arrives as a single length-delimited field, so data written
                    // either way reads back correctly.
                    if (reader.WireType != WireType.String)
                    {
                        int num3 = reader.FieldNumber;
                        do
                        {
                            int item;
                            item = reader.ReadInt32();
                            list81.Add(item);
                        } while (reader.TryReadFieldHeader(num3));
                    }
                    else
                    {
                        SubItemToken token3 = ProtoReader.StartSubItem(reader);
                        // Reads varints until the packed block's length is used up. An empty
                        // packed block adds nothing.
                        while (ProtoReader.HasSubValue(WireType.Variant, reader))
                        {
                            int item2;
                            item2 = reader.ReadInt32();
                            list81.Add(item2);
                        }
                        ProtoReader.EndSubItem(token3, reader);
                    }
                    newArr80 = new int[oldLen80 + list81.Count];
                    if (oldLen80 != 0) oldArr80.CopyTo(newArr80, 0);
                    list81.CopyTo(newArr80, oldLen80);
                    // The packed and unpacked branches both append after the existing points, in
                    // the same way the message arrays do.
                    if(newArr80 != null) obj.drawPointArray = newArr80;
                }
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.DrawPoint(), reader);
        return obj;
    }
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
        // False is the default and is not written. Only true appears on the wire.
        if (obj.isAndroid)
        {
            ProtoWriter.WriteFieldHeader(7, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(obj.isAndroid, writer);
        }
    }
    private static Data.EventNotification Read(Data.EventNotification obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string s82;
                if((s82 = reader.ReadString()) != null) obj.uniqueKey = s82;
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string s83;
                if((s83 = reader.ReadString()) != null) obj.itemKey = s83;
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                obj.itemCount = reader.ReadInt32();
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string s84;
                if((s84 = reader.ReadString()) != null) obj.title = s84;
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string s85;
                if((s85 = reader.ReadString()) != null) obj.content = s85;
                break;
            case 6:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                string s86;
                if((s86 = reader.ReadString()) != null) obj.message = s86;
                break;
            case 7:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
                // This is the only bool read without an explicit cast. The result is the same as
                // in the other bool reads.
                obj.isAndroid = reader.ReadBoolean();
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.EventNotification(), reader);
        return obj;
    }
    private static void Write(Data.FormulaBalance obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.FormulaBalance)) ThrowUnexpectedSubtype(typeof(Data.FormulaBalance), obj.GetType());
        Data.KeyValue[] diff60 = obj.keyValueArray;
        if(diff60 != null)
        {
            int i;
            for (i = 0; i < diff60.Length; ++i)
            {
                Data.KeyValue item;
                if ((item = diff60[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }
    private static Data.FormulaBalance Read(Data.FormulaBalance obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.FormulaBalance(), reader);
                reader.SkipField();
                break;
            case 1:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.FormulaBalance(), reader);
                    Data.KeyValue[] oldArr88 = obj.keyValueArray, newArr88;
                    int oldLen88 = oldArr88 == null ? 0 : oldArr88.Length;
                    List<Data.KeyValue> list89 = new List<Data.KeyValue>();
                    int num4 = reader.FieldNumber;
                    do
                    {
                        Data.KeyValue item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.KeyValue)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list89.Add(item);
                    } while (reader.TryReadFieldHeader(num4));
                    newArr88 = new Data.KeyValue[oldLen88 + list89.Count];
                    if (oldLen88 != 0) oldArr88.CopyTo(newArr88, 0);
                    list89.CopyTo(newArr88, oldLen88);
                    if(newArr88 != null) obj.keyValueArray = newArr88;
                }
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.FormulaBalance(), reader);
        return obj;
    }
    private static void Write(Data.GameOption obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.GameOption)) ThrowUnexpectedSubtype(typeof(Data.GameOption), obj.GetType());
        if(obj.key != null)
        {
            // Field number 100 is used for key here and in Level and Package. Readers must use the
            // same number, and this type has no other field.
            ProtoWriter.WriteFieldHeader(100, WireType.String, writer);
            ProtoWriter.WriteString(obj.key, writer);
        }
    }
    private static Data.GameOption Read(Data.GameOption obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.GameOption(), reader);
                reader.SkipField();
                break;
            case 100:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.GameOption(), reader);
                string s215;
                if((s215 = reader.ReadString()) != null) obj.key = s215;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.GameOption(), reader);
        return obj;
    }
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
    private static Data.HintData Read(Data.HintData obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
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
    private static void Write(Data.KeyValue obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.KeyValue)) ThrowUnexpectedSubtype(typeof(Data.KeyValue), obj.GetType());
        // Zero keys are not written, so a KeyValue with key 0 reads back with key 0 only because 0
        // is the default.
        if(obj.key != 0) {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteInt32(obj.key, writer);
        }
        // Both 0f and -0f compare equal to 0f, so neither is written, and -0f reads back as +0f.
        // NaN is not equal to 0, so it is written.
        if(obj.value != 0f) {
            // A float always takes 4 bytes as Fixed32, whatever its value.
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
    private static Data.KeyValue Read(Data.KeyValue obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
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
                string s177;
                if((s177 = reader.ReadString()) != null) obj.description = s177;
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
                string s178;
                if((s178 = reader.ReadString()) != null) obj.pushTitle = s178;
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
                string s179;
                if((s179 = reader.ReadString()) != null) obj.pushMessage = s179;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.KeyValue(), reader);
        return obj;
    }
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
        // Field number 4 is not used by Level. Numbers 5 and 6 follow directly after width at
        // number 3.
        if(obj.sumOfDistance != 0f) {
            ProtoWriter.WriteFieldHeader(5, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle(obj.sumOfDistance, writer);
        }
        if(obj.sumOfArea != 0f) {
            ProtoWriter.WriteFieldHeader(6, WireType.Fixed32, writer);
            ProtoWriter.WriteSingle(obj.sumOfArea, writer);
        }
        // startPointArray and answerPointArray share the DrawPoint element type. They are kept
        // apart only by their field numbers, 7 and 8.
        Data.DrawPoint[] diff135 = obj.startPointArray;
        if(diff135 != null)
        {
            int i;
            for (i = 0; i < diff135.Length; ++i)
            {
                Data.DrawPoint item;
                if ((item = diff135[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.DrawPoint[] diff139 = obj.answerPointArray;
        if(diff139 != null)
        {
            int i;
            for (i = 0; i < diff139.Length; ++i)
            {
                Data.DrawPoint item;
                if ((item = diff139[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(8, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.HintData[] diff143 = obj.hintDataArray;
        if(diff143 != null)
        {
            int i;
            for (i = 0; i < diff143.Length; ++i)
            {
                Data.HintData item;
                if ((item = diff143[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(9, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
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
    private static Data.Level Read(Data.Level obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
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
                    Data.DrawPoint[] oldArr150 = obj.startPointArray, newArr150;
                    int oldLen150 = oldArr150 == null ? 0 : oldArr150.Length;
                    List<Data.DrawPoint> list151 = new List<Data.DrawPoint>();
                    int num6 = reader.FieldNumber;
                    do
                    {
                        Data.DrawPoint item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.DrawPoint)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list151.Add(item);
                    } while (reader.TryReadFieldHeader(num6));
                    newArr150 = new Data.DrawPoint[oldLen150 + list151.Count];
                    if (oldLen150 != 0) oldArr150.CopyTo(newArr150, 0);
                    list151.CopyTo(newArr150, oldLen150);
                    if(newArr150 != null) obj.startPointArray = newArr150;
                }
                break;
            case 8:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                    Data.DrawPoint[] oldArr152 = obj.answerPointArray, newArr152;
                    int oldLen152 = oldArr152 == null ? 0 : oldArr152.Length;
                    List<Data.DrawPoint> list153 = new List<Data.DrawPoint>();
                    int num7 = reader.FieldNumber;
                    do
                    {
                        Data.DrawPoint item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.DrawPoint)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list153.Add(item);
                    } while (reader.TryReadFieldHeader(num7));
                    newArr152 = new Data.DrawPoint[oldLen152 + list153.Count];
                    if (oldLen152 != 0) oldArr152.CopyTo(newArr152, 0);
                    list153.CopyTo(newArr152, oldLen152);
                    if(newArr152 != null) obj.answerPointArray = newArr152;
                }
                break;
            case 9:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                    Data.HintData[] oldArr154 = obj.hintDataArray, newArr154;
                    int oldLen154 = oldArr154 == null ? 0 : oldArr154.Length;
                    List<Data.HintData> list155 = new List<Data.HintData>();
                    int num8 = reader.FieldNumber;
                    do
                    {
                        Data.HintData item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.HintData)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list155.Add(item);
                    } while (reader.TryReadFieldHeader(num8));
                    newArr154 = new Data.HintData[oldLen154 + list155.Count];
                    if (oldLen154 != 0) oldArr154.CopyTo(newArr154, 0);
                    list155.CopyTo(newArr154, oldLen154);
                    if(newArr154 != null) obj.hintDataArray = newArr154;
                }
                break;
            case 10:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                obj.canBeReceivedGift = reader.ReadBoolean();
                break;
            case 100:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
                string s156;
                if((s156 = reader.ReadString()) != null) obj.key = s156;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.Level(), reader);
        return obj;
    }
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
        // A null unlockCondition writes nothing. A non-null one is written even if all its fields
        // are default, which gives an empty length-delimited block.
        Data.PackageUnlockCondition diff99 = obj.unlockCondition;
        if(diff99 != null)
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(diff99, writer);
            Write(diff99, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        Data.Level[] diff100 = obj.levelArray;
        if(diff100 != null)
        {
            int i;
            for (i = 0; i < diff100.Length; ++i)
            {
                Data.Level item;
                if ((item = diff100[i]) == null) continue;
                // Levels use field 50, leaving the numbers between the scalar fields and 50
                // unused.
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
    private static Data.Package Read(Data.Package obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                string s105;
                if((s105 = reader.ReadString()) != null) obj.packageName = s105;
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                obj.page = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                string s106;
                if((s106 = reader.ReadString()) != null) obj.description = s106;
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                obj.listedOnPackageScene = reader.ReadBoolean();
                break;
            case 5:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                    // The existing unlockCondition is passed in, so a second occurrence of field 5
                    // merges into the first rather than replacing it.
                    Data.PackageUnlockCondition val107 = obj.unlockCondition;
                    SubItemToken token107 = ProtoReader.StartSubItem(reader);
                    Data.PackageUnlockCondition newVal107 = Read(val107, reader);
                    ProtoReader.EndSubItem(token107, reader);
                    // Read never returns null here, so the merged or new instance is always
                    // stored.
                    if(newVal107 != null) obj.unlockCondition = newVal107;
                }
                break;
            case 50:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                    Data.Level[] oldArr108 = obj.levelArray, newArr108;
                    int oldLen108 = oldArr108 == null ? 0 : oldArr108.Length;
                    List<Data.Level> list109 = new List<Data.Level>();
                    int num2 = reader.FieldNumber;
                    do
                    {
                        Data.Level item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.Level)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list109.Add(item);
                    } while (reader.TryReadFieldHeader(num2));
                    newArr108 = new Data.Level[oldLen108 + list109.Count];
                    if (oldLen108 != 0) oldArr108.CopyTo(newArr108, 0);
                    list109.CopyTo(newArr108, oldLen108);
                    if(newArr108 != null) obj.levelArray = newArr108;
                }
                break;
            case 100:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
                string s110;
                if((s110 = reader.ReadString()) != null) obj.key = s110;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.Package(), reader);
        return obj;
    }
    private static void Write(Data.PackageUnlockCondition obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.PackageUnlockCondition)) ThrowUnexpectedSubtype(typeof(Data.PackageUnlockCondition), obj.GetType());
        // True is written, and false is left at the reader's default.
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
    private static Data.PackageUnlockCondition Read(Data.PackageUnlockCondition obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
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
                string s82;
                if((s82 = reader.ReadString()) != null) obj.unlockPackageName = s82;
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
    private static void Write(Data.Root obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.Root)) ThrowUnexpectedSubtype(typeof(Data.Root), obj.GetType());
        // Root is the top-level message. Each of its single sub-messages, 1, 3 and 4, is written
        // only when non-null, and each of its arrays, 2, 5, 6 and 7, is written element by
        // element.
        Data.GameOption diff66 = obj.gameOption;
        if(diff66 != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(diff66, writer);
            Write(diff66, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        Data.Package[] diff67 = obj.packageArray;
        if(diff67 != null)
        {
            int i;
            for (i = 0; i < diff67.Length; ++i)
            {
                Data.Package item;
                if ((item = diff67[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(2, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.FormulaBalance diff71 = obj.formulaBalance;
        if(diff71 != null)
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(diff71, writer);
            Write(diff71, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        Data.SevenDayReward diff72 = obj.sevenDayReward;
        if(diff72 != null)
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, writer);
            SubItemToken token = ProtoWriter.StartSubItem(diff72, writer);
            Write(diff72, writer);
            ProtoWriter.EndSubItem(token, writer);
        }
        Data.StorePopupItem[] diff73 = obj.storePopupItemArray;
        if(diff73 != null)
        {
            int i;
            for (i = 0; i < diff73.Length; ++i)
            {
                Data.StorePopupItem item;
                if ((item = diff73[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(5, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.EventNotification[] diff77 = obj.eventNotificationArray;
        if(diff77 != null)
        {
            int i;
            for (i = 0; i < diff77.Length; ++i)
            {
                Data.EventNotification item;
                if ((item = diff77[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(6, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
        Data.DailyPuzzleCondition[] diff81 = obj.dailyPuzzle;
        if(diff81 != null)
        {
            int i;
            for (i = 0; i < diff81.Length; ++i)
            {
                Data.DailyPuzzleCondition item;
                if ((item = diff81[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(7, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }
    private static Data.Root Read(Data.Root obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                reader.SkipField();
                break;
            case 1:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    // Merges into any gameOption already present, in the same way as
                    // unlockCondition in Package.
                    Data.GameOption val8 = obj.gameOption;
                    SubItemToken token8 = ProtoReader.StartSubItem(reader);
                    Data.GameOption newVal8 = Read(val8, reader);
                    ProtoReader.EndSubItem(token8, reader);
                    if(newVal8 != null) obj.gameOption = newVal8;
                }
                break;
            case 2:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.Package[] oldArr10 = obj.packageArray, newArr10;
                    int oldLen10 = oldArr10 == null ? 0 : oldArr10.Length;
                    List<Data.Package> list11 = new List<Data.Package>();
                    // Packages at the root append to any existing packageArray. Deserializing
                    // twice into the same Root therefore doubles the packages instead of replacing
                    // them.
                    int num8 = reader.FieldNumber;
                    do
                    {
                        Data.Package item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.Package)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list11.Add(item);
                    } while (reader.TryReadFieldHeader(num8));
                    newArr10 = new Data.Package[oldLen10 + list11.Count];
                    if (oldLen10 != 0) oldArr10.CopyTo(newArr10, 0);
                    list11.CopyTo(newArr10, oldLen10);
                    if(newArr10 != null) obj.packageArray = newArr10;
                }
                break;
            case 3:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    // formulaBalance is merged, not replaced. Its keyValueArray therefore grows
                    // with each occurrence of field 3.
                    Data.FormulaBalance val12 = obj.formulaBalance;
                    SubItemToken token12 = ProtoReader.StartSubItem(reader);
                    Data.FormulaBalance newVal12 = Read(val12, reader);
                    ProtoReader.EndSubItem(token12, reader);
                    if(newVal12 != null) obj.formulaBalance = newVal12;
                }
                break;
            case 4:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    // sevenDayReward is merged in the same way, so its rewardArray entries
                    // accumulate.
                    Data.SevenDayReward val14 = obj.sevenDayReward;
                    SubItemToken token14 = ProtoReader.StartSubItem(reader);
                    Data.SevenDayReward newVal14 = Read(val14, reader);
                    ProtoReader.EndSubItem(token14, reader);
                    if(newVal14 != null) obj.sevenDayReward = newVal14;
                }
                break;
            case 5:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.StorePopupItem[] oldArr16 = obj.storePopupItemArray, newArr16;
                    int oldLen16 = oldArr16 == null ? 0 : oldArr16.Length;
                    List<Data.StorePopupItem> list17 = new List<Data.StorePopupItem>();
                    int num9 = reader.FieldNumber;
                    do
                    {
                        Data.StorePopupItem item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.StorePopupItem)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list17.Add(item);
                    } while (reader.TryReadFieldHeader(num9));
                    newArr16 = new Data.StorePopupItem[oldLen16 + list17.Count];
                    if (oldLen16 != 0) oldArr16.CopyTo(newArr16, 0);
                    list17.CopyTo(newArr16, oldLen16);
                    if(newArr16 != null) obj.storePopupItemArray = newArr16;
                }
                break;
            case 6:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.EventNotification[] oldArr18 = obj.eventNotificationArray, newArr18;
                    int oldLen18 = oldArr18 == null ? 0 : oldArr18.Length;
                    List<Data.EventNotification> list19 = new List<Data.EventNotification>();
                    int num10 = reader.FieldNumber;
                    do
                    {
                        Data.EventNotification item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.EventNotification)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list19.Add(item);
                    } while (reader.TryReadFieldHeader(num10));
                    newArr18 = new Data.EventNotification[oldLen18 + list19.Count];
                    if (oldLen18 != 0) oldArr18.CopyTo(newArr18, 0);
                    list19.CopyTo(newArr18, oldLen18);
                    if(newArr18 != null) obj.eventNotificationArray = newArr18;
                }
                break;
            case 7:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
                    Data.DailyPuzzleCondition[] oldArr20 = obj.dailyPuzzle, newArr20;
                    int oldLen20 = oldArr20 == null ? 0 : oldArr20.Length;
                    List<Data.DailyPuzzleCondition> list21 = new List<Data.DailyPuzzleCondition>();
                    int num11 = reader.FieldNumber;
                    do
                    {
                        Data.DailyPuzzleCondition item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.DailyPuzzleCondition)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list21.Add(item);
                    } while (reader.TryReadFieldHeader(num11));
                    newArr20 = new Data.DailyPuzzleCondition[oldLen20 + list21.Count];
                    if (oldLen20 != 0) oldArr20.CopyTo(newArr20, 0);
                    list21.CopyTo(newArr20, oldLen20);
                    if(newArr20 != null) obj.dailyPuzzle = newArr20;
                }
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.Root(), reader);
        return obj;
    }
    private static void Write(Data.SevenDayReward obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.SevenDayReward)) ThrowUnexpectedSubtype(typeof(Data.SevenDayReward), obj.GetType());
        // The number of days is whatever the array holds. This code does not limit the array to
        // seven entries.
        Data.SevenDayRewardPerDay[] diff178 = obj.rewardArray;
        if(diff178 != null)
        {
            int i;
            for (i = 0; i < diff178.Length; ++i)
            {
                Data.SevenDayRewardPerDay item;
                if ((item = diff178[i]) == null) continue;
                ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
                SubItemToken token = ProtoWriter.StartSubItem(item, writer);
                Write(item, writer);
                ProtoWriter.EndSubItem(token, writer);
            }
        }
    }
    private static Data.SevenDayReward Read(Data.SevenDayReward obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayReward(), reader);
                reader.SkipField();
                break;
            case 1:
                {
                    if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayReward(), reader);
                    Data.SevenDayRewardPerDay[] oldArr182 = obj.rewardArray, newArr182;
                    int oldLen182 = oldArr182 == null ? 0 : oldArr182.Length;
                    List<Data.SevenDayRewardPerDay> list183 = new List<Data.SevenDayRewardPerDay>();
                    int num7 = reader.FieldNumber;
                    do
                    {
                        Data.SevenDayRewardPerDay item;
                        SubItemToken token = ProtoReader.StartSubItem(reader);
                        item = Read((Data.SevenDayRewardPerDay)null, reader);
                        ProtoReader.EndSubItem(token, reader);
                        list183.Add(item);
                    } while (reader.TryReadFieldHeader(num7));
                    newArr182 = new Data.SevenDayRewardPerDay[oldLen182 + list183.Count];
                    if (oldLen182 != 0) oldArr182.CopyTo(newArr182, 0);
                    list183.CopyTo(newArr182, oldLen182);
                    if(newArr182 != null) obj.rewardArray = newArr182;
                }
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayReward(), reader);
        return obj;
    }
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
    private static Data.SevenDayRewardPerDay Read(Data.SevenDayRewardPerDay obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                string s189;
                if((s189 = reader.ReadString()) != null) obj.itemKey = s189;
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                obj.itemCount = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                string s190;
                if((s190 = reader.ReadString()) != null) obj.description = s190;
                break;
            case 4:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                string s191;
                if((s191 = reader.ReadString()) != null) obj.pushTitle = s191;
                break;
            case 5:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
                string s192;
                if((s192 = reader.ReadString()) != null) obj.pushMessage = s192;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.SevenDayRewardPerDay(), reader);
        return obj;
    }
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
    private static Data.StorePopupItem Read(Data.StorePopupItem obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
                string s201;
                if((s201 = reader.ReadString()) != null) obj.itemKey = s201;
                break;
            case 2:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
                obj.itemType = reader.ReadInt32();
                break;
            case 3:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
                string s202;
                if((s202 = reader.ReadString()) != null) obj.displayName = s202;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.StorePopupItem(), reader);
        return obj;
    }
    private static void Write(Data.StringForArray obj, ProtoWriter writer)
    {
        if(obj.GetType() != typeof(Data.StringForArray)) ThrowUnexpectedSubtype(typeof(Data.StringForArray), obj.GetType());
        if(obj.str != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, writer);
            ProtoWriter.WriteString(obj.str, writer);
        }
    }
    private static Data.StringForArray Read(Data.StringForArray obj, ProtoReader reader)
    {
        int num;
        while ((num = reader.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
            default:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StringForArray(), reader);
                reader.SkipField();
                break;
            case 1:
                if (obj == null) ProtoReader.NoteObject(obj = new Data.StringForArray(), reader);
                string s27;
                if((s27 = reader.ReadString()) != null) obj.str = s27;
                break;
            }
        }
        if (obj == null) ProtoReader.NoteObject(obj = new Data.StringForArray(), reader);
        return obj;
    }
    /// <summary>
    /// Dispatches on the key from GetKeyImpl. A key outside 0 to 14 writes nothing and raises no
    /// error.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter dest)
    {
        switch (key)
        {
            default:
            return;
            // Each case number must equal that type's index in knownTypes. The cast throws
            // InvalidCastException if value is of another type.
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
    /// Mirrors Serialize, using the same key-to-type mapping. An unknown key returns null without
    /// consuming any input.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader source)
    {
        switch (key)
        {
            default:
            return null;
            case 0:
            // value may be null, in which case a new instance is created. If it is not null, the
            // stream is merged into it.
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
