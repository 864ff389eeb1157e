-- SerializedObjects: one row a saved object. SavedDate keeps microseconds, because every load
-- orders by it to find the newest save of a name.
create table if not exists SerializedObjects (
    ObjectId varchar(36) not null primary key,
    ObjectType varchar(255) not null,
    ObjectName varchar(255) not null,
    ObjectContentAsXML longtext not null,
    SavedDate datetime(6) not null default current_timestamp(6)
);
