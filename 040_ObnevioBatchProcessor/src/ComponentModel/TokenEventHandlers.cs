/*
 * Callbacks for a token's rename (old and new name), its removal by name, and its addition.
 */
namespace Obnevio.BatchProcessor.ComponentModel;

public delegate void TokenNameChangedEventHandler( string oldName, string newName );
public delegate void TokenDeletedEventHandler( string name );

public delegate void TokenAddedEventHandler( Token token );
