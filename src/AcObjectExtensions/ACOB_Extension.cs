using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using acMain;

namespace AcObjectExtensions  //Erweiterungen für AutoCAD-Objects
{
    public static class _BlockTableRecord
    {
        //Diese Funktion fügt Inhalte zum BlocktableRecord hinzu und öffnet entsprechend das Objekt und fügt es der Transaktion hinzu
        //Sie gibt die ObjektId zurück! Wichtig, es wird immer nach der Id in der Datenbank geprüft, auch wenn ein Objekt schon an die Entität angepasst worden ist
        //Dadurch können die Realtionen eines Objektes aufgrund des Abstandes genutzt werden!
        public static ObjectId dtAppendEntity(this BlockTableRecord _Owner, Transaction _tr, Entity _ent)
        {
            // Only an entity without an id is appended and added to the transaction, so passing
            // one that is already in the database just returns its existing id instead of
            // appending it twice.
            if (_ent.ObjectId == ObjectId.Null)
            {
                //ObjektId muss ermittelt werden
                _Owner.AppendEntity(_ent);
                // The entity must be appended to the owner before the transaction is told about
                // it, because the id it registers is assigned by AppendEntity.
                _tr.AddNewlyCreatedDBObject(_ent, true);
            }
            // For a new entity this is the id assigned by AppendEntity above.
            return _ent.ObjectId;
        }
        //Diese Funktion fügt Inhalte zum BlocktableRecord hinzu und öffnet entsprechend das Objekt und fügt es der Transaktion hinzu
        //Sie gibt die ObjektIds der Listenobjekte zurück! Wichtig, es wird immer nach der Id in der Datenbank geprüft, auch wenn ein Objekt schon an die Entität angepasst worden ist
        //Dadurch können die Realtionen eines Objektes aufgrund des Abstandes genutzt werden!
        public static List<ObjectId> dtAppendEntity(this BlockTableRecord _OwnerBtr, Transaction _tr, List<Entity> _ents)
        {
            // The returned ids keep the order of the input list, so the index of each id matches
            // the entity it came from.
            List<ObjectId> _Ids = new List<ObjectId>();
            foreach (Entity _ent in _ents)
            {
                _Ids.Add(dtAppendEntity(_OwnerBtr, _tr, _ent));
            }
            return _Ids;
        }
    }
    public static class _Color
    {
        //Die Farbe vom Typ "System.Drawing.Color" in eine AutoCAD-Color konvertieren.
        public static Autodesk.AutoCAD.Colors.Color dtConvertToAcColor(this System.Drawing.Color _sColor)
        {
            return Autodesk.AutoCAD.Colors.Color.FromColor(_sColor);
        }
    }
    public static class _Database
    {
        //Gibt den CurrentSpace aus der aktuellen Datenbank zurück und öffnet ihn per default for write
        public static BlockTableRecord dtGetCurrentSpace(this Database _db, Transaction _tr)
        {
            // The current space is opened for write so that callers can append entities to it
            // directly.
            return (BlockTableRecord)_tr.GetObject(_db.CurrentSpaceId, OpenMode.ForWrite);
        }
        //Diese Funktion erlaubt den Zugriff auf die Tabelle LAYERS aus der Datenbank und gibt die ObjektId zurück
        public static ObjectId dtGetLayerTableRecord(this Database _db, Transaction _tr, string _Name, bool _CreateIfDoesntExist)
        {
            // With false the lookup returns an ObjectId rather than the record, which is why the
            // cast to ObjectId is valid.
            ObjectId _LayerId = (ObjectId)dtGetTableRecord(_db, _tr, "LAYER", _Name, false);
            // A missing layer comes back as ObjectId.Null, because the lookup swallows the failure
            // of the name access.
            if (_LayerId == ObjectId.Null && _CreateIfDoesntExist)
            {
                // The layer table is opened for write only when a new layer has to be added.
                LayerTable _LayerTab = (LayerTable)_tr.GetObject(_db.LayerTableId, OpenMode.ForWrite);
                LayerTableRecord _LayerRec = new LayerTableRecord();
                _LayerRec.Name = _Name;
                _LayerTab.Add(_LayerRec);
                _tr.AddNewlyCreatedDBObject(_LayerRec, true);
                // The id is read after AddNewlyCreatedDBObject, while the record is still open.
                _LayerId = _LayerRec.ObjectId;
                _LayerRec.Close();  //Layer Settings are Ready
                _LayerTab.Close();
            }
            return _LayerId;
        }
        //Diese Funktion erlaubt den Zugriff auf die Tabellen der Datenbank und gibt die Id oder das Objekt je nach Option zurück
        //Wichtig die Tabelle muss vorher im RTREAD oder Write Zugriff immer wieder freigegeben werden !!!
        public static object dtGetTableRecord(this Database _db, Transaction _tr, string _SymbolTableName, string _Name, bool _AsObject)
        {
            //Kurzform der Tabelle holen
            SymbolTable _SymTable = null;
            // The name is upper-cased, so "layer" and "LAYER" select the same table; a name not
            // listed leaves the table null.
            switch (_SymbolTableName.ToUpper())
            {
                case "LAYER":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.LayerTableId, OpenMode.ForRead);
                    break;
                case "BLOCK":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.BlockTableId, OpenMode.ForRead);
                    break;
                case "STYLE":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.TextStyleTableId, OpenMode.ForRead);
                    break;
                case "LTYP":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.LinetypeTableId, OpenMode.ForRead);
                    break;
                case "APPID":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.RegAppTableId, OpenMode.ForRead);
                    break;
                case "DIMSTYLE":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.DimStyleTableId, OpenMode.ForRead);
                    break;
                case "VIEWPORT":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.ViewportTableId, OpenMode.ForRead);
                    break;
                case "VIEW":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.ViewTableId, OpenMode.ForRead);
                    break;
                case "UCS":
                    _SymTable = (SymbolTable)_tr.GetObject(_db.UcsTableId, OpenMode.ForRead);
                    break;
            }
            //Symboltabelle nach Namen abfragen
            SymbolTableRecord _SymRec = null;
            ObjectId _Id = ObjectId.Null;
            try
            {
                // A name that is not in the table throws here; the catch leaves the id at
                // ObjectId.Null and the record at null.
                _Id = _SymTable[_Name];
                _SymRec = (SymbolTableRecord)_tr.GetObject(_Id, OpenMode.ForWrite);  //-- wegen Close; ist die Transaction nicht auf ForWrite muss hier ForRead folen !, danach gibt es ein handleOver
            }
            catch
            {
                //nichts machen
            }
            //TableRecord und die Tabelle wieder schließen
            _SymTable.Close();
            // With _AsObject set the record may be null when the name was not found, so callers
            // must check for that.
            if (_AsObject)
                return _SymRec;
            else
            {
                // The record is only closed when it was opened; a name that was not found, or a
                // record that could not be opened (an erased one), leaves it null.
                if (_SymRec != null)
                    _SymRec.Close();   //Symbol oder Table muss wieder freigegeben werden !!!
                return _Id;
            }
        }
    }
    public static class _Editor
    {   //Keywords.Default muss gesetzt sein
        public static PromptResult dtGetYesNo(this Editor _ed, string _Message, bool _DefaultJA)
        {
            // The leading newline puts the prompt on its own line in the command window.
            PromptKeywordOptions _pk = new PromptKeywordOptions("\n" + _Message);
            _pk.AppendKeywordsToMessage = true;
            _pk.Keywords.Add("Ja");
            _pk.Keywords.Add("Nein");
            _pk.AllowNone = false;
            // The default keyword has to be one of the two added above, otherwise it cannot be
            // applied.
            if (_DefaultJA)
                _pk.Keywords.Default = "Ja";
            else
                _pk.Keywords.Default = "Nein";
            return _ed.GetKeywords(_pk);
        }
    }
}
